using TelteRex.DesignSmellsNS;

namespace TelteRex.ArchSmellsNS
{
    public class ArchSmellItem
    {
        public string SmellName { get; set; }
        public string Instances { get; set; }
        public string NamespaceName { get; set; }
        public string ProjectName { get; set; }
        public ASCause Cause { get; set; }
        public SmellStatus SmellStatus { get; set; }
        public bool IsProcessed { get; set; }
        public string ResponsibleClasses { get; set; }       
    }
}

using TelteRex.DesignSmellsNS;

namespace TelteRex.ArchSmellsNS
{
    /// <summary>
    /// One detected architecture smell. Instances and ResponsibleClasses are ready-made display
    /// strings.
    /// </summary>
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

        // The same smell with another status, so that each version's trend list keeps its own.
        internal ArchSmellItem CopyWithStatus(SmellStatus status)
        {
            // Shallow copy. The string properties are shared, which is harmless because strings
            // are immutable. Only the status is changed.
            ArchSmellItem copy = (ArchSmellItem)MemberwiseClone();
            copy.SmellStatus = status;
            return copy;
        }
    }
}

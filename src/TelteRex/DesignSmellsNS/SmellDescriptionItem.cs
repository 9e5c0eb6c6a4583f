/*
 * Holds three strings, a smell name, a cause description and instance text, which the constructor
 * stores without checks and which public setters can still change.
 */
namespace TelteRex.DesignSmellsNS
{
    public class SmellDescriptionItem
    {
        public string SmellName { get; set; }
        public string CauseDescription { get; set; }
        public string Instances { get; set; }

        public SmellDescriptionItem(string name, string cause, string instances)
        {
            SmellName = name;
            CauseDescription = cause;
            Instances = instances;
        }
    }
}

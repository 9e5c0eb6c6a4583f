using SourceModel;

namespace TelteRex.DesignSmellsNS
{
    public class DesignSmellItem
    {
        /// <summary>
        /// Lets detectors fill the properties one by one.
        /// </summary>
        public DesignSmellItem()
        {
        }

        /// <summary>
        /// Namespace, class and file names are copied from the type here, so a later change to Type
        /// does not update them.
        /// </summary>
        public DesignSmellItem(SM_Type type, string smellName, DSCause cause, string instances)
        {
            SmellName = smellName;
            NamespaceName = type.GetNamespace().GetName();
            ClassName = type.GetName();
            FileName = type.GetFilename();
            Cause = cause;
            Instances = instances;
            Type = type;
        }

        public string SmellName { get; set; }
        public string NamespaceName { get; set; }
        public string ClassName { get; set; }
        public string FileName { get; set; }
        public DSCause Cause { get; set; }
        public string Instances { get; set; }
        public SM_Type Type { get; set; }
        /// <summary>
        /// The cyclic-dependency check sets this to the last step of the path it found.
        /// </summary>
        public ExType ExType { get; set; }
        public SmellStatus SmellStatus { get; set; }
        public bool IsProcessed { get; set; }

        // The same smell with another status, so that each version's trend list keeps its own.
        internal DesignSmellItem CopyWithStatus(SmellStatus status)
        {
            // This is a shallow copy, so Type and ExType stay shared with the original.
            DesignSmellItem copy = (DesignSmellItem)MemberwiseClone();
            copy.SmellStatus = status;
            return copy;
        }
    }

    // A step of a dependency path: the type reached and the step it was reached from.
    public class ExType
    {
        public SM_Type type;
        /// <summary>
        /// Null on the first step, which ends a walk back along the path.
        /// </summary>
        public ExType prevType;

        public ExType(SM_Type type, ExType prevType)
        {
            this.type = type;
            this.prevType = prevType;
        }
    }
}

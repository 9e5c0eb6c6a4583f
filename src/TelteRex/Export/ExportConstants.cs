/*
 * Collects fixed strings for export: tag names for design, implementation and architecture smells,
 * class and method metrics and the entities they belong to, plus an application name and a
 * folder-selection prompt. Because these are const, each value is copied into every assembly that
 * uses it, so changing one requires rebuilding those assemblies.
 */
namespace TelteRex.Export
{
    public static class ExportConstants
    {
        /// <summary>
        /// Most tag values equal the identifier without TAG_ in mixed case, e.g. TAG_CLASSMETRICS
        /// is "ClassMetrics"; TAG_SMELLSMETRICS, TAG_IMPLSMELLS, TAG_IMPLSMELL and
        /// TAG_RESPONSIBLE_CLASSES differ, so read the value rather than infer it.
        /// </summary>
        public const string TAG_SMELLSMETRICS = "SmellsAndMetrics";
        public const string TAG_DESIGNSMELLS = "DesignSmells";
        public const string TAG_DETECTEDBY = "DetectedBy";
        /// <summary>
        /// This is the application name, not a tag, kept beside the tags.
        /// </summary>
        public const string APP_NAME = "Designite";
        public const string TAG_DESIGNSMELL = "DesignSmell";
        public const string TAG_NAME = "Name";
        public const string TAG_DESCRIPTION = "Description";
        public const string TAG_ENTITY = "Entity";
        public const string TAG_NAMESPACE = "Namespace";
        public const string TAG_CLASS = "Class";
        public const string TAG_KEY = "Key";
        public const string TAG_FILE = "File";
        /// <summary>
        /// Several tags come in plural and singular pairs, such as ClassMetrics and ClassMetric.
        /// </summary>
        public const string TAG_CLASSMETRICS = "ClassMetrics";
        public const string TAG_CLASSMETRIC = "ClassMetric";
        public const string TAG_DIT = "DIT";
        public const string TAG_FANIN = "FANIN";
        public const string TAG_FANOUT = "FANOUT";
        public const string TAG_LCOM = "LCOM";
        public const string TAG_LOC = "LOC";
        public const string TAG_NC = "NC";
        public const string TAG_NOF = "NOF";
        public const string TAG_NOM = "NOM";
        public const string TAG_NOP = "NOP";
        public const string TAG_NOPF = "NOPF";
        public const string TAG_NOPM = "NOPM";
        public const string TAG_WMC = "WMC";
        public const string TAG_METHODMETRICS = "MethodMetrics";
        public const string TAG_METHODMETRIC = "MethodMetric";
        public const string TAG_CC = "CC";
        public const string TAG_PC = "PC";
        public const string TAG_IMPLSMELLS = "ImplementationSmells";
        public const string TAG_IMPLSMELL = "ImplementationSmell";
        public const string TAG_METHOD = "Method";
        public const string TAG_PROJECT = "Project";
        public const string TAG_RESPONSIBLE_CLASSES = "ResponsibleClasses";
        public const string TAG_ARCHSMELL = "ArchSmell";
        public const string TAG_ARCHSMELLS = "ArchSmells";

        /// <summary>
        /// This is a user-facing sentence, not a tag.
        /// </summary>
        public const string EXPORT_FOLDER_SELECTION_DESCRIPTION = "Select a folder where you would like to export the analyzed information in the selected format.";

    }
}

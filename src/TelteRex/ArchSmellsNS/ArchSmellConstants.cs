/*
 * Supplies the fixed text for architecture smells: the seven smell names, each of which is also
 * the key for its definition, and an explanatory prefix for each ASCause value that a report can
 * follow with the smell's instance details. Two numeric limits also live here, and the detectors
 * in ArchitectureSmells read them: one for the ambiguous-interface rule and one that bounds the
 * cycle search. Both lookups return an empty string for any value they do not recognise.
 */
namespace TelteRex.ArchSmellsNS
{
    public static class ArchSmellConstants
    {
        //Constants for smell type
        public const string A_CYC_MOD  = "Cyclic Dependency";
        public const string A_UNS_DEP = "Unstable Dependency";
        public const string A_AMB_INT = "Ambiguous Interface";
        public const string A_GOD_COM = "God Component";
        public const string A_FEA_CON = "Feature Concentration";
        public const string A_SCA_FUN = "Scattered Functionality";
        public const string A_DEN_STR = "Dense Structure";

        /// <summary>
        /// A namespace with fewer types than this is never reported as an Ambiguous Interface,
        /// however few public methods it has.
        /// </summary>
        public const int AMB_INTERFACE_MIN_TYPES = 5;
        /// <summary>
        /// Number of breadth-first levels the cyclic-dependency search expands from a namespace; a
        /// return to the start at the first level is ignored, so cycles of two to five namespaces
        /// are found.
        /// </summary>
        internal const int CYC_MOD_MAX_HOPS = 5;

        /// <summary>
        /// Each returned sentence ends with a colon and space, or with a space, so the caller can
        /// append the instance list; both A_LARGE_CLASS_COUNT and A_HIGH_LOC explain a God
        /// Component.
        /// </summary>
        public static string getSmellCauseDescription(ASCause asCause)
        {
            switch (asCause)
            {
                case ASCause.A_CYCLIC_DEPENDENCY:
                    return "The tool detected the smell in this component because this component participates in a cyclic dependency. The participating components in the cycle are: ";                    
                case ASCause.A_UNSTABLE_DEPENDENCY:
                    return "The tool detected the smell in this component because this component depends on other components that are less stable than itself. This component depends on following less stable component(s): ";
                case ASCause.A_AMBIGUOUS_INTERFACE:
                    return "The tool detected the smell in this component because the component provides only a single, general entry-point via the following class: ";
                case ASCause.A_LARGE_CLASS_COUNT:
                    return "The tool detected the smell in this component because the component contains high number of classes. Number of classes in the component are: ";
                case ASCause.A_HIGH_LOC:
                    return "The tool detected the smell in this component because the component contains high number of LOC (Lines Of Code). The total LOC of the component: ";
                case ASCause.A_HIGH_LCC:
                    return "The tool detected the smell in this component because the component realizes more than one architectural concern/feature. Independent sets of related classes within this component are: ";
                case ASCause.A_SCATTERED_FUNCTIONALITY:
                    return "The tool detected the smell in this component because a set of two or more components realizes the same high-level architectural concern. Following components realize the same concern: ";
                case ASCause.A_DENSE_STRUCTURE:
                    return "The tool detected the smell because all the analyzed components exhibit excessive and dense dependencies among themselves. ";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Matching is on the exact smell-name text, so the argument must equal one of the
        /// constants above, for example "God Component"; any other text gives an empty string.
        /// </summary>
        public static string getSmellDefinition(string smellName)
        {
            switch (smellName)
            {
                case A_CYC_MOD:
                    return "This smell arises when two or more architecture components depend on each other directly or indirectly.";
                case A_UNS_DEP:
                    return "This smell arises when a component depends on other components that are less stable than itself.";
                case A_AMB_INT:
                    return "This smell arises when a component offers only a single, general entry-point into the component.";
                case A_GOD_COM:
                    return "This smell occurs when a component is excessively large either in the terms of LOC or number of classes.";
                case A_FEA_CON:
                    return "This smell occurs when a component realizes more than one architectural concern/feature.";
                case A_SCA_FUN:
                    return "This smell arises when multiple components are responsible for realizing the same high-level concern.";
                case A_DEN_STR:
                    return "This smell arises when components have excessive and dense dependencies without any particular structure.";
                default:
                    return "";
            }
        }
    }
}

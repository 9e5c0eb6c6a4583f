/*
 * Holds the application-wide fixed values: its name, licence and config file names, trial and tab
 * limits, user-facing error and confirmation messages, DSM size limits, and the metric names and
 * descriptions shown to the user. Most members are compile-time constants. A few messages embed a
 * numeric limit and are therefore static fields built when the class is first used. Several array
 * pairs are parallel and are read by index.
 */
namespace TelteRex
{
    public static class AppConstants
    {
        /// <summary>
        /// A const bool is folded in at compile time, so code that tests it is fixed when the
        /// program is built.
        /// </summary>
        public const bool LICENSE_VALIDATION_ON = true;
        public const string APP_NAME = "Wellarex";
        public const int MAX_TRIAL_LOC = 50000;

        /// <summary>
        /// File names only, with no folder; where they are placed is decided by the code that uses
        /// them.
        /// </summary>
        public const string APP_LICENSE_FILE = "wellarex.license";
        public const string CONFIG_FILE = "Wellarex.config";

        public const string ERROR_CHOOSE_PROJECT = "Please choose at least one project to analyze.";
        public const string ERROR_INVALID_LICENSE = "The application could not find a valid license or the license has expired.";
        public const string ERROR_MAX_TABS = "There are too many tabs open; please close some of them and try again.";
        public const string ERROR_NO_CS_PROJECT = "The selected solution file does not have any C# project. Please select another solution.";
        public const string ERROR_NO_ANALYZED_PROJECT = "Please select a solution file first and analyze the projects, then attempt to export the analyzed information.";
        public const string ERROR_NO_ANALYZED_PROJECT_GEN = "Please analyze the projects first and then exercise this feature.";
        public const string ERROR_NO_FILE_SELECTED = "Please provide a valid file name.";
        public const string ERROR_COULD_NOT_EXPORT = "The application could not export information associated with the following project";
        public const string ERROR_SELECT_PROJECT_FIRST = "Please choose a project first to see the dependency structure matrix.";
        /// <summary>
        /// These two hold MSBuild error code names rather than text shown to the user.
        /// </summary>
        public const string ERROR_KEYWORD_PROJECT_UPGRADE_NEEDED = "MSBuild.ProjectUpgradeNeeded";
        public const string ERROR_KEYWORD_IMPORTED_PROJECT_NOT_FOUND = "MSBuild.ImportedProjectNotFound";
        public const string ERROR_COULD_NOT_EXPORT_MISSING_EXCEL = "Export could not complete since the application could not locate the MS Excel libraries. Please make sure that MS Excel is installed on this machine and try again.";

        public const string LICENSE_EXISTING_OVERWRITE = "License file already exists at the destination folder. Would you like to overwrite it?";
        public const string USER_CONFIRMATION = "Do you want to cancel the analysis?";

        public const int APP_VERSION = 1;
        
        public const int MAX_TABS = 15;

        /// <summary>
        /// Built by concatenating string literals, so it remains a compile-time constant.
        /// </summary>
        public const string DSM_Definition = "The Dependency Structure Matrix (DSM) is a compact and visual representation "
        + "of dependencies (with corresponding strength) among software system entities (such as Type, Namespace, or Project) in the form of a square matrix.";

        /// <summary>
        /// Also embedded in MSG_TOO_MANY_TYPES_FOR_DSM below, so changing it changes that message
        /// as well.
        /// </summary>
        public const int MAX_DSM_TYPES_THRESHOLD = 500;

        public const int MAX_DSM_NS_THRESHOLD = 500;

        /// <summary>
        /// A static field rather than a const, because concatenating an int is not a constant
        /// expression in C#. It is assigned during static initialization, after MAX_TRIAL_LOC is
        /// available, and since it is not readonly it can be reassigned at run time.
        /// </summary>
        public static string LIMITED_FUNCTIONALITY_TRIAL = "The trial version allows you to analyze an application lesser than " + MAX_TRIAL_LOC + 
        " lines of code in size. The selected application has crossed the threshold, therefore the detailed results are disabled. \n\n" +
        "Please consider buying a Professional edition of Wellarex for unrestricted access to the functionality.";

        public static string LIMITED_FUNCTIONALITY_TRIAL_VERSION = "This functionality is disabled in the trial version. Please consider buying a Professional edition of Wellarex for unrestricted access to the functionality.";

        public const int TRIAL_VALIDITY_DAYS = 15;

        public const int WORKINGTRIAL_VALIDITY_DAYS = 7;

        /// <summary>
        /// Parallel to MethodMetricDescription: entry i of one describes entry i of the other, so
        /// both need three entries in the same order.
        /// </summary>
        public static string[] MethodMetricName = { 
                    "LOC - Lines Of Code"
        ,           "CC - Cyclomatic Complexity"
        ,           "PC - Parameter count"
        };

        public static string[] MethodMetricDescription = {"Total number of source-code lines in the method."
        ,     "Cyclomatic Complexity directly measures the number of linearly independent paths through a program's source code." 
        ,     "Total number of parameters in the method."
        };

        /// <summary>
        /// Parallel to ClassMetricDescription by index, twelve entries each. Inserting or
        /// reordering in only one array mismatches every later name and description.
        /// </summary>
        public static string[] ClassMetricName = { 
                    "NOF - Number Of Fields"
        ,           "NOM - Number Of Methods"
        ,           "NOP - Number Of Properties"
        ,           "NOPF - Number of Public Fields"
        ,           "NOPM - Number of Public Methods"
        ,           "LOC - Lines of Code"
        ,           "WMC - Weighted Methods per Class"
        ,           "NC - Number of Children"
        ,           "DIT - Depth of Inheritance Tree"
        ,           "LCOM - Lack of Cohesion of Methods"
        ,           "FANIN - Fan-in"
        ,           "FANOUT - Fan-out"
        };

        public static string[] ClassMetricDescription = {"Total number of fields in the class."
        ,     "Total number of methods in the class."
        ,     "Total number of properties in the class."
        ,     "Total number of public fields in the class." 
        ,     "Total number of public methods in the class." 
        ,     "Total number of source-code lines in the class." 
        ,     "The sum of cyclomatic complexities of all the methods belonging to the class." 
        ,     "Total number of children (sub-classes) of the class."
        ,     "It is the maximum inheritance path from this class to the root class." 
        ,     "It measures the cohesion of the class; it is the correlation between the methods and the instance variables of the class."
        ,     "Total number of classes that reference the class (in-coming dependencies)."
        ,     "Total number of classes referenced by the class (out-going dependencies)"
        };

        /// <summary>
        /// Reads MAX_DSM_TYPES_THRESHOLD when the class is initialized, so the message and the
        /// limit cannot drift apart.
        /// </summary>
        public static string MSG_TOO_MANY_TYPES_FOR_DSM = "The software being analyzed has more than " + MAX_DSM_TYPES_THRESHOLD + " types. "
        + "Such a DSM is difficult to comprehend and quite expensive to create (in terms of system resources). "
        + "Instead, please try project specific dependencies by selecting a project in \"Scope\".";

        /// <summary>
        /// Same pattern as above, using MAX_DSM_NS_THRESHOLD.
        /// </summary>
        public static string MSG_TOO_MANY_NS_FOR_DSM = "The software being analyzed has more than " + MAX_DSM_NS_THRESHOLD + " namespaces. " 
        + "Such a DSM is difficult to comprehend and quite expensive to create (in terms of system resources). "
        + "Instead, please try project specific dependencies by selecting a project in \"Scope\".";

        public const string HotspotDescription = "Hotspot analysis presents the detected smells organized by classes. "
        + "The analysis highlights the classes that you may consider for refactoring first. \n\n" 
        + "The assigned \"Hotspot score\" to each class is the sum of all the detected design smells.";
        /// <summary>
        /// Endpoints used for the version check and for the troubleshooting help page.
        /// </summary>
        public const string WELLAREX_VERSION_URL = "http://www.vendor-tools.example/download/version.xml";
        public const string TROUBLESHOOTING_URL = "http://www.vendor-tools.example/troubleshooting/";
    }
}

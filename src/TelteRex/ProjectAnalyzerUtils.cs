/*
 * Turns a solution file into absolute project paths and derives project names from those paths. It
 * also loads and models one project at a time and collects code clones from a modeled project.
 * AnalyzeProject registers each project in the shared SM_ProjectList. It returns the generated
 * model, or logs why loading failed and returns null. GetClones walks a modeled project's
 * namespaces and types and gives the clone detector at most one definition per source file.
 */
using Designite.Utils;
using SourceModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace TelteRex
{
    public class ProjectAnalyzerUtils
    {
        public static List<string> GetAllProjects(string solutionPath)
        {
            List<string> result = new List<string>();
            if (solutionPath == null) return result;

            string text = File.ReadAllText(solutionPath);
            // Group 2 is the project path, and only entries whose path ends in .csproj match.
            // Solution folders and other project kinds are left out.
            Regex r = new Regex(@"Project\(""\{[\w-]*\}""\) = ""([\w _]*.*)"", ""(.*\.csproj)""",
                RegexOptions.Compiled);

            List<string> projectList = r.Matches(text).Cast<Match>().Select(x => x.Groups[2].Value).ToList();

            
            for (int i = 0; i < projectList.Count; i++)
            {
                // Relative entries resolve against the solution's folder, and GetFullPath
                // collapses ".." parts. For example, C:\s\a.sln listing lib\x.csproj gives
                // C:\s\lib\x.csproj.
                if (!Path.IsPathRooted(projectList[i]))
                {
                    projectList[i] = Path.Combine(Path.GetDirectoryName(solutionPath), projectList[i]);    
                }
                 
                result.Add(Path.GetFullPath(projectList[i]));

            }

            return result;
        }
        
        public static string GetProjectName(string path)
        {
            string pathWithoutExtension = null;
            // Only backslash separators are split, so C:\s\lib\x.csproj gives x. A path without
            // the .csproj ending comes back unchanged.
            if (path.EndsWith(".csproj"))
                pathWithoutExtension = path.Substring(0, path.Length - ".csproj".Length);
            if (pathWithoutExtension != null)
            {
                string[] parts = pathWithoutExtension.Split('\\');
                if (parts.Length > 0)
                    return parts[parts.Length - 1];
            }
            return path;
        }

        public static SM_Project AnalyzeProject(string prjName, SM_ProjectList allProjectList,
            BackgroundWorker worker)
        {

            string troubleshootingPost = "\n " +
            "You may look at this post summarizing common problems and their corresponding solutions: http://www.analysis-help.example/troubleshooting/";


            // The project joins the shared list before loading, which is why a failed load must
            // remove it again.
            SM_Project prj = allProjectList.CreateProject(prjName);
            if (prj.LoadProject())
            {
                // The worker is attached only after a successful load, before the source model is
                // generated.
                prj.SetBackgroundWorker(worker);
                prj.GenerateSourceModel();
                return prj;
            }
            else
            {
                // On failure the project leaves the list and is unloaded before its error details
                // are read for the log, and the caller gets null.
                allProjectList.RemoveProject(prj);
                prj.UnloadProject();

                // Upgrade-needed and missing-import failures get dedicated messages. Every other
                // failure gets the loader's error text plus the troubleshooting pointer.
                if (prj.GetExceptionType().Equals("Exception_InvalidProject"))
                {
                    if (prj.GetErrorHelpKeyword().Equals("MSBuild.ProjectUpgradeNeeded"))
                    {
                        Logger.getInstance().log("The selected project " + prjName + " could not be analyzed.\nPlease try to open the project in latest Visual Studio IDE, possibly convert/fix the project, and try to analyze again.", LogMsgType.ERROR, "", TelemetrySource.BE);
                    }
                    else if (prj.GetErrorHelpKeyword().Equals("MSBuild.ImportedProjectNotFound"))
                    {
                        Logger.getInstance().log("An imported component of the selected project " + prjName + " was not found and thus the project could not be analyzed.\n" + prj.GetErrorMessage(), LogMsgType.ERROR, "", TelemetrySource.BE);
                    }
                    else
                    {
                        Logger.getInstance().log("The selected project " + prjName + " could not be analyzed.\n" + prj.GetErrorMessage() + troubleshootingPost, LogMsgType.ERROR, "", TelemetrySource.BE);
                    }
                }
                else
                {
                    Logger.getInstance().log("The selected project " + prjName + " could not be analyzed.\n" + prj.GetErrorMessage() + troubleshootingPost, LogMsgType.ERROR, "", TelemetrySource.BE);
                }
                return null;
                
            }
            
            
        }
        
        public static List<WellarexCodeCloneDetector.CloneSet> GetClones(SM_Project project)
        {
            // Passed by ref, so the detector can advance one running number across all types of
            // the project.
            var id = 0;
            // The detector is built with the duplicate-abstraction threshold taken from the stored
            // smell preferences.
            WellarexCodeCloneDetector.DesigniteCloneDetector codeCloneDetector = new WellarexCodeCloneDetector.DesigniteCloneDetector(TelteRex.Preferences.SmellThresholds.getInstance().getStoredSmellThresholdDTO().DUP_ABS_Threshold);

            foreach (SM_Namespace ns in project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    string definition = null;
                    // The processed flag lives on the source file. When several types share a
                    // file, only the first one met contributes its definition, and files flagged
                    // by an earlier call are skipped.
                    if (!type.GetSourceFile().IsFileProcessedForCloneAnalysis())
                    {
                        definition = type.GetDefinition();
                        type.GetSourceFile().SetIsFileProcessedForCloneAnalysis();
                    }
                    if(definition!=null)
                        codeCloneDetector.setData(type, definition, ref id);
                }
            }
            return codeCloneDetector.getClones();
        }

    }
}

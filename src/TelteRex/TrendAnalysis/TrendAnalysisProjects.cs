/*
 * Runs smell analysis over several versions of a code base and produces one TrendAnalysisUnit per
 * version or project group, holding its parsed and analyzed projects. Three public entry points
 * take solutions, explicit project groups, or git revisions checked out into a temp repository.
 * All of them funnel into analyzeProjects_Trend, which parses each non-exempt project, collects
 * its clones, then runs a second source-model pass over the unit. TotalProjects and
 * CountAnalyzedPrjs expose progress. InitiateCancel sets a flag that the loops check, so work
 * stops at the next project or version boundary.
 */
using SourceModel;
using System.Collections.Generic;
using System.ComponentModel;
using WellarexCodeCloneDetector;
using System.IO;
using Designite.Utils;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace TelteRex.TrendAnalysis {
    public class TrendAnalysisProjects {
        public int TotalProjects { set; get; }
        public int CountAnalyzedPrjs { set; get; }
        /// <summary>
        /// Number of trailing characters kept when a version string is shortened for a branch name
        /// and unit label.
        /// </summary>
        readonly int MAX_VER_STR_LENGTH = 5;
        /// <summary>
        /// Never reset once set, so after InitiateCancel this instance returns partial or empty
        /// results from every later call.
        /// </summary>
        bool _isCancelled;

        public TrendAnalysisProjects() {
            _isCancelled = false;
        }

        /// <summary>
        /// Enumerates each solution's projects twice: once in CountTotalProjects for the progress
        /// total and again in the loop. CountAnalyzedPrjs advances per project path, exempt or not,
        /// so it still reaches TotalProjects when projects are skipped.
        /// </summary>
        public List<TrendAnalysisUnit> analyzeProjects_trend(BackgroundWorker worker, List<SelectedSolution> selectedSolutionList,
            List<string> exemptPrjList) {
            var dtoList = new List<TrendAnalysisUnit>();
            TotalProjects = CountTotalProjects(selectedSolutionList);
            CountAnalyzedPrjs = 0;
            foreach(var item in selectedSolutionList) {
                if (_isCancelled) {
                    break;
                }
                var dto = new TrendAnalysisUnit();
                dto.ProjectList = new List<SM_Project>();
                dto.AnalyzedProjectList = new List<AnalyzedProject>();
                dto.Version = item.Version;
                var projectList = ProjectAnalyzerUtils.GetAllProjects(item.Path);
                analyzeProjects_Trend(worker, exemptPrjList, dtoList, dto, projectList, true);
            }
            return dtoList;
        }

        /// <summary>
        /// Takes ready-made project groups; progress is counted per listed path, as in the solution
        /// overload.
        /// </summary>
        public List<TrendAnalysisUnit> analyzeProjects_trend(BackgroundWorker worker, List<SelectedProjects> selectedProjectsList,
            List<string> exemptPrjList) {
            var dtoList = new List<TrendAnalysisUnit>();
            TotalProjects = CountTotalProjects(selectedProjectsList);
            CountAnalyzedPrjs = 0;
            foreach (var item in selectedProjectsList) {
                if (_isCancelled) {
                    break;
                }
                var dto = new TrendAnalysisUnit();
                dto.ProjectList = new List<SM_Project>();
                dto.AnalyzedProjectList = new List<AnalyzedProject>();
                dto.Version = item.Version;
                var projectList = item.ProjectPaths;
                Console.Out.WriteLine("Analyzing projects in version: " + item.Version);
                analyzeProjects_Trend(worker, exemptPrjList, dtoList, dto, projectList, true);
            }
            return dtoList;
        }

        /// <summary>
        /// Builds one unit. A single SM_ProjectList is created per call and shared by every project
        /// analyzed in it. Projects for which AnalyzeProject returns null are left out of both
        /// lists but still advance the counter when isCountOn is true. On cancellation the unit is
        /// still appended to dtoList with whatever was gathered.
        /// </summary>
        private void analyzeProjects_Trend(BackgroundWorker worker, List<string> exemptPrjList,
            List<TrendAnalysisUnit> dtoList, TrendAnalysisUnit dto, List<string> projectList, bool isCountOn) {
            SM_ProjectList smProjectList = new SM_ProjectList();
            foreach (var prjPath in projectList) {
                if (_isCancelled) {
                    break;
                }
                if (!IsProjectExempted(prjPath, exemptPrjList)) {
                    SM_Project prj = ProjectAnalyzerUtils.AnalyzeProject(prjPath, smProjectList, worker);
                    if (prj != null) {
                        dto.ProjectList.Add(prj);
                        List<CloneSet> cloneList = ProjectAnalyzerUtils.GetClones(prj);
                        AnalyzedProject ap = new AnalyzedProject(prj, cloneList);
                        dto.AnalyzedProjectList.Add(ap);
                    }
                }
                if (isCountOn) {
                    CountAnalyzedPrjs++;
                }
            }

            // The second pass starts only after the loop above has run the first pass on every
            // project of the unit.
            foreach (SM_Project prj in dto.ProjectList) {
                if (_isCancelled) {
                    break;
                }
                prj.GenerateSourceModelSecondPass();
            }
            dtoList.Add(dto);
        }

        /// <summary>
        /// Git-revision mode: for each revision, checks it out in tempPath, then analyzes every
        /// .csproj found there. TotalProjects is the revision count, and CountAnalyzedPrjs rises
        /// once per revision because isCountOn is false for the inner calls. The inner loop over
        /// groups does not check cancellation itself; analyzeProjects_Trend does, and it still
        /// appends its unit.
        /// </summary>
        public List<TrendAnalysisUnit> analyzeProjects_trend(BackgroundWorker worker,
            List<string> versionList, string tempPath, string gitBashPath, List<string> exemptedPrjList) {
            var dtoList = new List<TrendAnalysisUnit>();
            TotalProjects = versionList.Count;
            CountAnalyzedPrjs = 0;
            foreach(string version in versionList) {
                if (_isCancelled) {
                    break;
                }
                Logger.getInstance().log("WellarexConsole - Switching the temp git repositories to " + version);
                Console.Out.WriteLine("Switching the temp git repositories to " + version);
                // Must finish before FindAllCsProjects, because the project search and analysis
                // read the working tree the checkout leaves behind.
                SwitchToAppropriateVersion(tempPath, version, gitBashPath);
                Logger.getInstance().log("WellarexConsole - Analyzing projects ...");
                Console.Out.WriteLine("Analyzing projects ...");
                var selectedProjectList = FindAllCsProjects(tempPath, version);
                foreach (var selectedProject in selectedProjectList) {
                    TrendAnalysisUnit dto = new TrendAnalysisUnit();
                    dto.ProjectList = new List<SM_Project>();
                    dto.AnalyzedProjectList = new List<AnalyzedProject>();
                    dto.Version = selectedProject.Version;
                    analyzeProjects_Trend(worker, exemptedPrjList, dtoList, dto, selectedProject.ProjectPaths, false);
                }
                CountAnalyzedPrjs++;
                Logger.getInstance().log("WellarexConsole - Analyzing projects ... done.");
                Console.Out.WriteLine("Analyzing projects ... done.");
            }
            return dtoList;
        }

        /// <summary>
        /// Returns a one-element list holding every .csproj under path, searched recursively and
        /// labeled with the shortened version. A tree with no .csproj gives one group with no
        /// paths.
        /// </summary>
        private List<SelectedProjects> FindAllCsProjects(string path, string version) {
            List<SelectedProjects> list = new List<SelectedProjects>();
            string[] projects = Directory.GetFiles(path, "*.csproj", SearchOption.AllDirectories);
            SelectedProjects sp = new SelectedProjects();
            sp.Version = GetVersion(version);
            foreach(var proj in projects) {
                sp.ProjectPaths.Add(proj);
            }
            list.Add(sp);
            return list;
        }

        /// <summary>
        /// Keeps only the last five characters of longer strings: "release-42" becomes "se-42",
        /// while "v1.2" is returned unchanged. Different versions that share a suffix get the same
        /// label and branch name.
        /// </summary>
        private string GetVersion(string version) {
            if (version.Length > MAX_VER_STR_LENGTH) {
                return version.Substring(version.Length - MAX_VER_STR_LENGTH);
            }
            return version;
        }

        /// <summary>
        /// Wraps value in single quotes for bash and turns each embedded quote into '\'' (close,
        /// escaped quote, reopen), so a'b becomes 'a'\''b'.
        /// </summary>
        private static string ShellQuote(string value) {
            return "'" + value.Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// Changes the process-wide current directory to tempPath, rewrites temp.sh, runs it with
        /// the program at gitBashPath and waits for it to exit. The script sends all its output to
        /// temp1.txt and converts backslashes in tempPath to forward slashes for cd. It then checks
        /// out version onto a branch named by the shortened version, creating or resetting that
        /// branch (-B) and discarding local changes (-f).
        /// </summary>
        private void SwitchToAppropriateVersion(string tempPath, string version, string gitBashPath) {
            Logger.getInstance().log("Switching the temp git repositories to appropriate versions");
            Directory.SetCurrentDirectory(tempPath);
            var tempSHPath = Path.Combine(tempPath, "temp.sh");
            // Truncates any temp.sh left from a previous revision, so the appended lines form the
            // whole script.
            File.WriteAllText(tempSHPath, "");
            StreamWriter shWriter = File.AppendText(tempSHPath);
            shWriter.WriteLine("#!/bin/bash");
            shWriter.WriteLine("exec > temp1.txt 2>&1");
            shWriter.WriteLine("cd " + ShellQuote(tempPath.Replace(@"\", "/")));
            shWriter.WriteLine("git checkout -f -B " + ShellQuote(GetVersion(version)) + " " + ShellQuote(version));
            shWriter.Close();
            Process p = new Process {
                StartInfo = {
                    ArgumentList = { tempSHPath }, UseShellExecute = false, WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = gitBashPath, CreateNoWindow = true,
                }
            };
            p.Start();
            p.WaitForExit();
        }
        /// <summary>
        /// Progress total for explicit groups: the sum of their path counts, exempt paths included.
        /// </summary>
        int CountTotalProjects(List<SelectedProjects> selectedProjectsList) {
            int count = 0;
            foreach (var item in selectedProjectsList) {
                count += item.ProjectPaths.Count;
            }
            return count;
        }

        /// <summary>
        /// Case-sensitive substring test against the project name: an exempt entry "Test" exempts
        /// "App.Tests". An empty exempt list exempts nothing.
        /// </summary>
        bool IsProjectExempted(string projectPath, List<string> exemptPrjList) {
            var csprojName = ProjectAnalyzerUtils.GetProjectName(projectPath);
            foreach(var exemptedPrjName in exemptPrjList) {
                if (csprojName.Contains(exemptedPrjName)) {
                    return true;
                }
            }
            return false;
        }

        int CountTotalProjects(List<SelectedSolution> selectedSolutionList) {
            int count = 0;
            foreach (var item in selectedSolutionList) {
                count += ProjectAnalyzerUtils.GetAllProjects(item.Path).Count;
            }
            return count;
        }

        /// <summary>
        /// Only sets the flag; running loops notice it at their next check, so the project being
        /// analyzed finishes first.
        /// </summary>
        public void InitiateCancel() {
            _isCancelled = true;
        }
    }
}

/*
 * Command-line entry point that checks the license and then runs one of two modes. One mode
 * analyzes a single solution or project and writes a summary, hotspots and CSV files; the other
 * runs a trend analysis over several versions. Main dispatches on the arguments and always clears
 * the AppManager session afterwards. Both modes fill the same AppManager and run Detect on every
 * analyzed project. Both then decide from the lines of code whether a trial license limits the
 * output, print results, export CSV and finally hand a summary to Spooler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Designite.Utils;
using SourceModel;
using TelteRex;
using TelteRex.Export;
using TelteRex.Licensing;
using TelteRex.TrendAnalysis;

namespace WellarexConsole
{
    public class Program
    {
        const TelemetrySource SOURCE = TelemetrySource.CONSOLE;
        const string USAGE = "Usage: WellarexConsole <solution.sln | project.csproj> <output-folder>\n"
            + "       WellarexConsole -trend <output-folder> <version>=<path> <version>=<path> ... [-exclude <name>]...\n"
            + "       WellarexConsole -git <clone-folder> <output-folder> <version> <version> ... [-exclude <name>]...\n"
            + "A trend <path> is a .sln file, or .csproj files joined by ';'.";

        public static int Main(string[] args)
        {
            License license = new License(SOURCE);
            if (!license.Verify())
            {
                Console.Error.WriteLine(AppConstants.ERROR_INVALID_LICENSE);
                return 1;
            }
            AppManager appManager = new AppManager();
            appManager.LicenseType = license.GetLicenseType();

            try
            {
                // A -trend or -git first argument goes to trend mode before any file check.
                // Otherwise exactly two arguments with an existing .sln or .csproj file are
                // required, and anything else prints the usage and returns 1.
                if (args.Length > 0 && (args[0] == "-trend" || args[0] == "-git"))
                    return AnalyzeTrend(args, appManager);
                if (args.Length == 2 && File.Exists(args[0]) && (args[0].EndsWith(".sln") || args[0].EndsWith(".csproj")))
                    return Analyze(args[0], Path.GetFullPath(args[1]), appManager);
                return Usage();
            }
            finally
            {
                // Runs on every return path and on exceptions, so the session is cleared even
                // after a failed or invalid run.
                appManager.ClearCurrentSession();
            }
        }

        static int Usage()
        {
            Console.Error.WriteLine(USAGE);
            return 1;
        }

        static int Analyze(string input, string outputFolder, AppManager appManager)
        {
            // A solution is expanded into its project paths, while a single .csproj becomes a
            // one-element list holding its full path.
            List<string> projectPaths = input.EndsWith(".sln") ? ProjectAnalyzerUtils.GetAllProjects(input) : new List<string> { Path.GetFullPath(input) };
            if (projectPaths.Count == 0)
            {
                Console.Error.WriteLine(AppConstants.ERROR_NO_CS_PROJECT);
                return 1;
            }

            appManager.SolutionName = Path.GetFileNameWithoutExtension(input);
            appManager.CurrentProjects = new List<SM_Project>();
            appManager.AnalyzedPrjList = new List<AnalyzedProject>();
            SM_ProjectList projectList = new SM_ProjectList();
            foreach (string path in projectPaths)
            {
                Console.Out.WriteLine("Analyzing " + path);
                // All projects share one SM_ProjectList. A project that yields null is skipped
                // without stopping the others, and the run fails only if none succeeds.
                SM_Project project = ProjectAnalyzerUtils.AnalyzeProject(path, projectList, null);
                if (project != null)
                {
                    appManager.CurrentProjects.Add(project);
                    appManager.AnalyzedPrjList.Add(new AnalyzedProject(project, ProjectAnalyzerUtils.GetClones(project)));
                }
            }
            if (appManager.AnalyzedPrjList.Count == 0)
            {
                Console.Error.WriteLine(AppConstants.ERROR_NO_ANALYZED_PROJECT_GEN);
                return 1;
            }
            // The second pass runs in its own loop, only after every project's first pass has
            // finished.
            foreach (SM_Project project in appManager.CurrentProjects)
                project.GenerateSourceModelSecondPass();
            Detect(appManager.AnalyzedPrjList, true);

            // From here on only the projects returned by GetAnalyzedPrjListToShow are summarized,
            // checked against the trial limit and exported.
            List<AnalyzedProject> shownProjects = appManager.GetAnalyzedPrjListToShow();
            appManager.TotalLOC = shownProjects.Sum(p => p.GetProject().GetFileLoc());
            // Example: a trial license with TotalLOC one above MAX_TRIAL_LOC sets restricted mode.
            // That skips the hotspot listing and exports every project with IsChecked false.
            if (appManager.LicenseType == LicenseType.Trial && appManager.TotalLOC > AppConstants.MAX_TRIAL_LOC)
            {
                appManager.IsRestrictedFunctionality = true;
                Console.Out.WriteLine(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
            }

            List<AnalyzedProjectSummary> projectSummaries = shownProjects.Select(p => new AnalyzedProjectSummary(p)).ToList();
            projectSummaries.ForEach(s => s.ComputeSummary());
            AnalyzedSolutionSummary summary = new AnalyzedSolutionSummary(appManager.SolutionName, projectSummaries);
            PrintSummary(summary, shownProjects);
            if (!appManager.IsRestrictedFunctionality)
                PrintHotspots(shownProjects, appManager);

            // CreateDirectory leaves an existing folder as it is, so writing into the same folder
            // again does not fail here.
            Directory.CreateDirectory(outputFolder);
            new ExportToCSV(SOURCE).Export(new ExportProperties
            {
                FolderPath = outputFolder,
                SolutionName = appManager.SolutionName,
                AnalyzedProjectList = shownProjects,
                ProjectList = shownProjects.Select(p => new Projects { PrjPath = p.ProjectName, IsChecked = !appManager.IsRestrictedFunctionality }).ToList()
            });
            Console.Out.WriteLine("CSV files written to " + outputFolder);
            new Spooler().SendAnalysisSummary(summary, SOURCE);
            return 0;
        }

        /// <summary>
        /// Runs every analysis step on each project in turn: metrics, then design, implementation
        /// and architecture smells. Hotspots follow only when withHotspots is set, which is true
        /// for single analysis and false for trend units.
        /// </summary>
        static void Detect(List<AnalyzedProject> projects, bool withHotspots)
        {
            foreach (AnalyzedProject project in projects)
            {
                project.ComputeMetrics();
                project.DetectDesignSmells();
                project.DetectImplSmells();
                project.DetectArchSmells(project.ProjectName);
                if (withHotspots)
                    project.ComputeHotspots();
            }
        }

        static void PrintSummary(AnalyzedSolutionSummary summary, List<AnalyzedProject> projects)
        {
            Console.Out.WriteLine("Summary of " + summary.SolutionName);
            Console.Out.WriteLine("  Projects: " + summary.PrjSummaryList.Count + ", namespaces: " + summary.TotalNon + ", types: " + summary.TotalNoc
                + ", methods: " + summary.TotalNom + ", LOC: " + summary.TotalLoc);
            Console.Out.WriteLine("  Design smells:");
            summary.DetectedSmellsList.ForEach(item => Console.Out.WriteLine("    " + item.Name + ": " + item.Value));
            Console.Out.WriteLine("  Implementation smells: " + projects.Sum(p => p.GetImplSmellList().Count));
            Console.Out.WriteLine("  Architecture smells: " + summary.TotalArchSmells);
            summary.DetectedArchSmellsList.ForEach(item => Console.Out.WriteLine("    " + item.Name + ": " + item.Value));
            Console.Out.WriteLine("  Metric violations: " + summary.TotalMv);
            summary.MetricVoilationList.ForEach(item => Console.Out.WriteLine("    " + item.Name + ": " + item.Value));
            Console.Out.WriteLine("  Smell density (per KLOC): " + summary.TotalSd);
            Console.Out.WriteLine("  Duplication (%): " + summary.TotalDupPercent);
        }

        static void PrintHotspots(List<AnalyzedProject> projects, AppManager appManager)
        {
            // Hotspots from all shown projects are pooled and sorted together before marking, so
            // MarkHotspots sees them in HotspotItem's own comparison order along with their
            // combined score.
            List<HotspotItem> hotspots = projects.SelectMany(p => p.GetHotspotList()).ToList();
            hotspots.Sort();
            appManager.MarkHotspots(hotspots, appManager.GetTotalHotspotScore(hotspots));
            Console.Out.WriteLine("Hotspots:");
            // Only the items that MarkHotspots flagged as IsHotspot are printed.
            foreach (HotspotItem item in hotspots.Where(h => h.IsHotspot))
                Console.Out.WriteLine("  " + item.NsName + "." + item.TypeName + " (score " + item.HotspotScore + ")");
        }

        static int AnalyzeTrend(string[] args, AppManager appManager)
        {
            List<string> exempt = new List<string>();
            List<string> rest = new List<string>();
            // Pulls each -exclude name out of the arguments. Example: "-trend out v1=a.sln
            // v2=b.sln -exclude Tests" gives exempt [Tests] and rest [-trend, out, v1=a.sln,
            // v2=b.sln]. A trailing -exclude with no name after it stays in rest.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-exclude" && i + 1 < args.Length)
                    exempt.Add(args[++i]);
                else
                    rest.Add(args[i]);
            }

            TrendAnalysisProjects trendAnalysis = new TrendAnalysisProjects();
            bool cancelled = false;
            // Ctrl+C sets e.Cancel so the process keeps running, asks the trend analysis to stop
            // and records the cancellation. The cancellation is reported only after detection and
            // trend info have run on whatever units came back.
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                cancelled = true;
                trendAnalysis.InitiateCancel();
            };

            List<TrendAnalysisUnit> units;
            string outputFolder;
            // rest[0] is always -trend or -git, because Main calls here only for those and the
            // -exclude pairs were removed after it.
            if (rest[0] == "-git")
            {
                // Needs -git, an existing clone folder, an output folder and at least two
                // versions, so fewer than five items fail.
                if (rest.Count < 5 || !Directory.Exists(rest[1]))
                    return Usage();
                outputFolder = Path.GetFullPath(rest[2]);
                units = trendAnalysis.analyzeProjects_trend(null, rest.Skip(3).ToList(), Path.GetFullPath(rest[1]), "bash", exempt);
            }
            else
            {
                // Needs -trend, an output folder and at least two version=path items, and every
                // item after the folder must contain '='.
                if (rest.Count < 4 || rest.Skip(2).Any(v => !v.Contains('=')))
                    return Usage();
                outputFolder = Path.GetFullPath(rest[1]);
                // Splitting with a limit of 2 cuts only at the first '=', so "v1=a=b.sln" yields
                // version v1 and path a=b.sln.
                List<string[]> versions = rest.Skip(2).Select(v => v.Split(new[] { '=' }, 2)).ToList();
                List<string> paths = versions.SelectMany(v => v[1].Split(';')).ToList();
                // Every path of every version must exist, and they must be either all solutions or
                // all projects; a mix of .sln and .csproj falls through to the usage message.
                if (paths.Any(p => !File.Exists(p)))
                    return Usage();
                if (paths.All(p => p.EndsWith(".sln")))
                    units = trendAnalysis.analyzeProjects_trend(null, versions.Select(v => new SelectedSolution { Version = v[0], Path = v[1] }).ToList(), exempt);
                else if (paths.All(p => p.EndsWith(".csproj")))
                    units = trendAnalysis.analyzeProjects_trend(null, versions.Select(v => new SelectedProjects { Version = v[0], ProjectPaths = v[1].Split(';').Select(Path.GetFullPath).ToList() }).ToList(), exempt);
                else
                    return Usage();
            }

            appManager.ProjectsTrendAnalysis = units;
            foreach (TrendAnalysisUnit unit in units)
                Detect(unit.AnalyzedProjectList, false);
            new TrendAnalyzer(units).PopulateTrendAnalysisInfo();
            if (cancelled)
            {
                Console.Error.WriteLine("Trend analysis cancelled.");
                return 1;
            }

            // Max would throw on an empty sequence, so no units gives 0. Otherwise the largest
            // version's lines of code decide the trial limit.
            appManager.TotalLOC = units.Count == 0 ? 0 : units.Max(u => u.TotalLoc);
            if (appManager.LicenseType == LicenseType.Trial && appManager.TotalLOC > AppConstants.MAX_TRIAL_LOC)
            {
                appManager.IsRestrictedFunctionality = true;
                Console.Out.WriteLine(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
            }
            foreach (TrendAnalysisUnit unit in units)
            {
                Console.Out.WriteLine(unit.Version + ": introduced " + unit.SmellsIntroduced + ", remained " + unit.SmellsRemained + ", removed " + unit.SmellsRemoved
                    + ", total " + unit.TotalSmells + ", LOC " + unit.TotalLoc + ", density " + unit.SmellDensity);
            }
            // In restricted mode the per-version lines are still printed and the summary is still
            // sent, but no CSV is written.
            if (!appManager.IsRestrictedFunctionality)
            {
                Directory.CreateDirectory(outputFolder);
                new ExportToCSV(SOURCE).Export(new ExportProperties { FolderPath = outputFolder, TrendAnalysisUnitList = units });
                Console.Out.WriteLine("CSV files written to " + outputFolder);
            }
            new Spooler().SendTrendAnalysisSummary(units, appManager.TotalLOC, SOURCE);
            return 0;
        }
    }
}

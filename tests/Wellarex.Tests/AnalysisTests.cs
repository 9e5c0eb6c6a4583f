/*
 * xUnit tests that run the whole analysis on sample projects and check metrics, smells, clones,
 * summaries, CSV export, trend analysis, spooling and licensing. The sample solution is analysed
 * once, lazily, and the result is shared by every test. The analysis follows a fixed order: load
 * each project, run a second pass over all loaded projects, then metrics, design, implementation
 * and architecture smells, and hotspots. Several tests write files into the app-data folder used
 * by the program, or change stored threshold objects, and undo those changes in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Designite.Utils;
using SourceModel;
using TelteRex;
using TelteRex.Export;
using TelteRex.Licensing;
using TelteRex.Preferences;
using TelteRex.TrendAnalysis;
using WellarexCodeCloneDetector;
using Xunit;
using static Wellarex.Tests.SourceModelTests;

namespace Wellarex.Tests
{
    public class AnalysisTests
    {
        // Sample.sln analysed as the program joins the classes: Core, Legacy, and Broken (which fails to load).
        static readonly Lazy<List<AnalyzedProject>> Analyzed = new Lazy<List<AnalyzedProject>>(() =>
        {
            SM_ProjectList projectList = new SM_ProjectList();
            List<AnalyzedProject> result = new List<AnalyzedProject>();
            foreach (string path in ProjectAnalyzerUtils.GetAllProjects(Sample("Sample.sln")))
            {
                SM_Project project = ProjectAnalyzerUtils.AnalyzeProject(path, projectList, null);
                // AnalyzeProject gives null for the project that fails to load, so it is left out
                // instead of ending the run.
                if (project != null)
                    result.Add(new AnalyzedProject(project, ProjectAnalyzerUtils.GetClones(project)));
            }
            // The second pass must finish for every project before any metrics or smells are
            // computed below.
            foreach (SM_Project project in projectList.GetAllProjectList())
                project.GenerateSourceModelSecondPass();
            foreach (AnalyzedProject ap in result)
            {
                ap.ComputeMetrics();
                ap.DetectDesignSmells();
                ap.DetectImplSmells();
                ap.DetectArchSmells(ap.ProjectName);
                ap.ComputeHotspots();
            }
            return result;
        });

        static AnalyzedProject Project(string name)
        {
            // Single throws if no project, or more than one, has the name, which makes a misspelt
            // name fail loudly.
            return Analyzed.Value.Single(p => p.ProjectName == name);
        }

        static AnalyzedSolutionSummary Summary()
        {
            // Fresh summary objects are built on every call, each with ComputeSummary run before
            // the solution summary combines them.
            List<AnalyzedProjectSummary> summaries = Analyzed.Value.Select(p => new AnalyzedProjectSummary(p)).ToList();
            summaries.ForEach(s => s.ComputeSummary());
            return new AnalyzedSolutionSummary("Sample", summaries);
        }

        // Runs the action where the decimal separator is a comma.
        static void UnderCommaCulture(Action action)
        {
            // The previous culture is put back in finally, so a failing assertion inside the
            // action cannot leave later tests under de-DE.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                action();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SolutionProjectsLoadExceptTheBrokenOne()
        {
            // The order matters: SummariesAddUpTheProjects reads Legacy at index 1.
            Assert.Equal(new[] { "Core", "Legacy" }, Analyzed.Value.Select(p => p.ProjectName));
        }

        [Fact]
        public void MetricsOfKnownClasses()
        {
            var calculator = Project("Core").GetClassMetricsList().Single(m => m.Name == "Calculator");
            // Comparing tuples checks six metrics in one assertion, and the failure message shows
            // both tuples.
            Assert.Equal((3, 0, 17, 2, 2, 0), (calculator.Nom, calculator.Nof, calculator.Wmc, calculator.FanIn, calculator.FanOut, calculator.Dit));
            var circle = Project("Core").GetClassMetricsList().Single(m => m.Name == "Circle");
            Assert.Equal((1, 1, 1, 0.5), (circle.Nof, circle.Dit, circle.Nc, circle.Lcom));
            Assert.Contains(Project("Core").GetMethodMetricsList(), m => m.Name == "Calculator.Evaluate" && m.CC == 13 && m.PC == 2);
        }

        [Fact]
        public void EachSmellFamilyIsFoundWherePlanted()
        {
            // Assert.Single both checks that there is exactly one item and returns it, so its
            // ClassName can be compared.
            var rebellious = Analyzed.Value.SelectMany(p => p.GetHierarchySmellList()).Where(s => s.SmellName == "Rebellious Hierarchy");
            Assert.Equal("Circle", Assert.Single(rebellious).ClassName);

            var emptyCatch = Analyzed.Value.SelectMany(p => p.GetImplSmellList()).Where(s => s.SmellName == "Empty Catch Block");
            Assert.Equal("Evaluate", Assert.Single(emptyCatch).MethodName);

            var cycles = Analyzed.Value.SelectMany(p => p.GetArchitectureSmellList()).Where(s => s.SmellName == "Cyclic Dependency");
            Assert.Equal("Core", Assert.Single(cycles).ProjectName);
            var typeCycles = Project("Core").GetModularizationSmellList().Where(s => s.SmellName == "Cyclically-dependent Modularization");
            // Both ends of the type cycle appear fully qualified and comma-separated in one item.
            Assert.Equal("Core.Logic.Calculator, Core.Shapes.Circle", Assert.Single(typeCycles).Instances);
            var unstable = Analyzed.Value.SelectMany(p => p.GetArchitectureSmellList()).Where(s => s.SmellName == "Unstable Dependency");
            Assert.Equal(("Core.Shapes", "Core.Logic.Calculator"), (Assert.Single(unstable).NamespaceName, unstable.Single().ResponsibleClasses));
        }

        [Fact]
        public void AbstractionAndEncapsulationRules()
        {
            var smells = Project("Core").GetAbstractionSmellList().Concat(Project("Core").GetEncapsulationSmellList()).ToList();
            // Joins the matching items as "Cause: Instances" with " | " between them. An empty
            // string means the rule did not fire for that class.
            string Of(string className, string smellName) => string.Join(" | ", smells.Where(s => s.ClassName == className && s.SmellName == smellName).Select(s => s.Cause + ": " + s.Instances));

            Assert.Equal("PUBLIC_FIELDS: Size | GLOBAL_FIELDS: Made", Of("Wheel", "Deficient Encapsulation"));
            Assert.Equal("FEW_DATA_FIELDS_ONLY: _wheel", Of("Engine", "Unnecessary Abstraction"));
            Assert.Equal("", Of("Valve", "Unnecessary Abstraction"));
            // This smell carries empty instances, so the text ends right after the colon and
            // space.
            Assert.Equal("UNUTILIZED_ABS: ", Of("Engine", "Unutilized Abstraction"));
            Assert.Equal("", Of("Wheel", "Unutilized Abstraction"));
            Assert.Equal("", Of("Shape", "Unutilized Abstraction"));
            Assert.StartsWith("UNEXPLOITED_ENC: Circle, Shape (in method \"Classify\"", Of("Calculator", "Unexploited Encapsulation"));
        }

        [Fact]
        public void ClonesIgnoreWhitespaceAndNeedTheMinimumLines()
        {
            string block = "int a = 1;\nint b = 2;\nint c = a + b;\nc = c * 2;\nreturn c;\n";
            int id = 0;
            DesigniteCloneDetector detector = new DesigniteCloneDetector(5);
            detector.setData(null, "void F()\n{\n" + block + "}\n", ref id);
            detector.setData(null, "void G()\n{\n\n" + block.Replace(" ", "   ") + "}\n", ref id);
            Clone[] clones = Assert.Single(detector.getClones()).clonesets.ToArray();
            Assert.Equal((3, 7, 4, 8), (clones[0].StartLineNumber, clones[0].EndLineNumber, clones[1].StartLineNumber, clones[1].EndLineNumber));
            // id is advanced once per setData call.
            Assert.Equal(2, id);

            // Each text keeps only five lines, because the empty piece after the trailing newline
            // is dropped, so no window of six exists.
            DesigniteCloneDetector strict = new DesigniteCloneDetector(6);
            strict.setData(null, block, ref id);
            strict.setData(null, block, ref id);
            Assert.Empty(strict.getClones());

            // "c a" starts one line before the clone "a b" of the second text, so it is no clone of its own.
            DesigniteCloneDetector overlapping = new DesigniteCloneDetector(2);
            overlapping.setData(null, "a\nb", ref id);
            overlapping.setData(null, "c\na\nb", ref id);
            overlapping.setData(null, "c\na", ref id);
            Assert.Single(overlapping.getClones());
        }

        [Fact]
        public void DuplicateCodeIsFoundAndCounted()
        {
            CloneSet clones = Assert.Single(Project("Legacy").GetCloneSetList());
            Assert.Equal(new[] { "Ring", "Square" }, clones.clonesets.Select(c => c.typeObj.GetName()).OrderBy(n => n));
            // Sixteen original lines, counting dropped lines inside the spans, are covered by the
            // Legacy clones.
            Assert.Equal(16, new DuplicateLineCounter().count(Project("Legacy").GetCloneSetList()));
            Assert.Empty(Project("Core").GetCloneSetList());
            Assert.Contains(Project("Legacy").GetHierarchySmellList(), s => s.SmellName == "Unfactored Hierarchy");
            Assert.Contains(Project("Legacy").GetAbstractionSmellList(), s => s.SmellName == "Duplicate Abstraction" && s.ClassName == "Square");
        }

        [Fact]
        public void HotspotsAreMarkedUpToTheTargetShare()
        {
            AppManager manager = new AppManager();
            List<HotspotItem> hotspots = Analyzed.Value.SelectMany(p => p.GetHotspotList()).ToList();
            hotspots.Sort();
            manager.MarkHotspots(hotspots, manager.GetTotalHotspotScore(hotspots));
            Assert.True(hotspots[0].IsHotspot);
            Assert.False(hotspots[hotspots.Count - 1].IsHotspot);
            Assert.True(hotspots[0].HotspotScore >= hotspots[hotspots.Count - 1].HotspotScore);
        }

        [Fact]
        public void SummariesAddUpTheProjects()
        {
            AnalyzedSolutionSummary summary = Summary();
            AnalyzedProjectSummary legacy = summary.PrjSummaryList[1];
            Assert.Equal((2, 2, 4), (legacy.Non, legacy.Noc, legacy.Nom));
            Assert.Equal(Math.Round(16 * 100 / legacy.Loc, 2), legacy.DupLocPercent);
            Assert.Equal(summary.PrjSummaryList.Sum(p => p.Loc), summary.TotalLoc);
            Assert.Equal(summary.PrjSummaryList.Sum(p => p.Dds), summary.DetectedSmellsList.Sum(i => i.Value));
            Assert.Equal(Analyzed.Value.Sum(p => p.GetArchitectureSmellList().Count), summary.TotalArchSmells);

            // With every class over the NC and DIT thresholds, the chart still adds up to the total.
            MetricThresholdDTO thresholds = MetricThresholds.getInstance().getStoredMetricThresholdObject();
            (int nc, int dit) = (thresholds.NC, thresholds.DIT);
            (thresholds.NC, thresholds.DIT) = (-1, -1);
            try
            {
                summary = Summary();
            }
            finally
            {
                (thresholds.NC, thresholds.DIT) = (nc, dit);
            }
            Assert.Equal(summary.TotalMv, summary.MetricVoilationList.Sum(i => i.Value));
        }

        [Fact]
        public void ExportWritesEveryCsvIntoTheChosenFolder()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            UnderCommaCulture(() => new ExportToCSV(TelemetrySource.BE).Export(new ExportProperties
            {
                FolderPath = folder,
                AnalyzedProjectList = Analyzed.Value,
                ProjectList = Analyzed.Value.Select(p => new Projects { PrjPath = p.ProjectName, IsChecked = true })
            }));
            foreach (string kind in new[] { "ClassMetrics", "MethodMetrics", "DesignSmells", "ImpSmells", "ArchSmells", "NamespaceMetrics" })
                Assert.True(File.Exists(Path.Combine(folder, "Wellarex_Core_" + kind + ".csv")), kind);
            string[] summary = File.ReadAllLines(Path.Combine(folder, "Wellarex_AnalysisSummary.csv"));
            Assert.StartsWith("2,", summary[1]);
            Assert.Contains(File.ReadAllLines(Path.Combine(folder, "Wellarex_Core_ImpSmells.csv")), l => l.StartsWith("Empty Catch Block,Core.Logic,Calculator,"));
            // Field 12 (index 11) of Circle's row must read 0.5 with a period, although the
            // current culture writes decimals with a comma.
            Assert.Contains(File.ReadAllLines(Path.Combine(folder, "Wellarex_Core_ClassMetrics.csv")), l => l.StartsWith("Core.Shapes,Circle,") && l.Split(',')[11] == "0.5");
        }

        [Fact]
        public void TrendOfTwoVersionsSortsSmellsAndWritesCsvs()
        {
            List<SelectedProjects> versions = new[] { "v1", "v2" }.Select(v => new SelectedProjects { Version = v, ProjectPaths = { Sample("Trend/" + v + "/Trend.csproj") } }).ToList();
            // Each version is one SelectedProjects with a single project path. The projects then
            // go through the same order of passes as above, except hotspots.
            List<TrendAnalysisUnit> units = new TrendAnalysisProjects().analyzeProjects_trend(null, versions, new List<string>());
            foreach (AnalyzedProject ap in units.SelectMany(u => u.AnalyzedProjectList))
            {
                ap.ComputeMetrics();
                ap.DetectDesignSmells();
                ap.DetectImplSmells();
                ap.DetectArchSmells(ap.ProjectName);
            }
            new TrendAnalyzer(units).PopulateTrendAnalysisInfo();

            // Version 2 has one implementation smell introduced, one kept and one removed, which
            // are the three rows checked below.
            Assert.Equal((1, 1, 1), (units[1].IsmellsIntroduced, units[1].IsmellsRemained, units[1].IsmellsRemoved));
            string folder = Directory.CreateTempSubdirectory().FullName;
            UnderCommaCulture(() => new ExportToCSV(TelemetrySource.BE).Export(new ExportProperties { FolderPath = folder, TrendAnalysisUnitList = units }));
            string[] implTrend = File.ReadAllLines(Path.Combine(folder, "Wellarex_ImplSmellsTrend_v2.csv"));
            Assert.Contains("Magic Number,Trend,Switcher,Pick,Introduced", implTrend);
            Assert.Contains("Empty Catch Block,Trend,Keeper,Keep,Remained", implTrend);
            Assert.Contains("Missing Default,Trend,Switcher,Pick,Removed", implTrend);
            // The header row is skipped, and one row per version is compared in full.
            Assert.Equal(new[] { "v1,4,0,0,4,30,133.33", "v2,1,3,1,4,32,125" }, File.ReadAllLines(Path.Combine(folder, "Wellarex_TrendSummary.csv")).Skip(1));

            // Only the last spool line is checked, since the spool file keeps growing across runs.
            // xUnit runs the tests of one class one after another, so the spooler tests here do
            // not interleave their appends.
            new Spooler().SendTrendAnalysisSummary(units, units[1].TotalLoc, TelemetrySource.BE);
            string line = File.ReadAllLines(Path.Combine(RegistryReader.getDesigniteAppDataDir(), SpoolerUtils.SPOOL_FILE)).Last();
            Assert.Contains("TYPE=TREND", line);
            Assert.Contains(",ISRF=0,VER=V2,", line);
            Assert.EndsWith(",ISI=1,ISR=1,ISRF=1", line);
        }

        [Fact]
        public void SpoolerSummaryLandsInTheSpoolFile()
        {
            UnderCommaCulture(() => new Spooler().SendAnalysisSummary(Summary(), TelemetrySource.BE));
            string line = File.ReadAllLines(Path.Combine(RegistryReader.getDesigniteAppDataDir(), SpoolerUtils.SPOOL_FILE)).Last();
            Assert.Contains("TYPE=SUMMARY", line);
            Assert.Contains("NAME=Sample,LOC=" + Summary().TotalLoc, line);
            Assert.Contains("IEC=1", line);
            // DUP must use invariant formatting even though the message was built under the comma
            // culture.
            Assert.Contains(",DUP=" + Summary().TotalDupPercent.ToString(CultureInfo.InvariantCulture) + ",ILM=", line);
        }

        [Fact]
        public void LicenceWithoutFileIsTrialAndExpiredWorkingTrialIsRefused()
        {
            string licenseFile = Path.Combine(RegistryReader.getDesigniteAppDataDir(), "designite.license");
            // Without a licence file, Verify succeeds and the licence is treated as a trial.
            File.Delete(licenseFile);
            License license = new License(TelemetrySource.BE);
            Assert.True(license.Verify());
            Assert.Equal(LicenseType.Trial, license.GetLicenseType());

            string expired = "hostDesigniteBlr18xDesigniteBlr05WorkingTrialDesigniteBlr801/1/2020DesigniteBlr0071";
            string key = "LICENSE_KEY_PLACEHOLDER";
            // The file holds the text with each character added to the key character at the same
            // position, modulo 128; such a licence for an expired working trial must fail Verify.
            File.WriteAllText(licenseFile, new string(expired.Select((c, i) => (char)((c + key[i % key.Length]) % 128)).ToArray()));
            try
            {
                Assert.False(new License(TelemetrySource.BE).Verify());
            }
            finally
            {
                // The file is deleted even if the assertion fails, so later runs start without a
                // licence.
                File.Delete(licenseFile);
            }
        }
    }
}

/*
 * Runs the console program in-process and checks its exit codes, printed text and CSV files. The
 * covered cases are plain analysis, the trial size limit, trend runs over project versions, trend
 * runs over git refs and bad arguments. Run swaps Console.Out and Console.Error for a single
 * StringWriter while Main runs. The Ctrl+C test instead starts the built assembly as its own
 * dotnet process and interrupts it partway through. Sample paths come from
 * SourceModelTests.Sample. The tests change process-wide console writers and read the
 * XDG_CONFIG_HOME variable, so they depend on TestSetup turning off test parallelization.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TelteRex.TrendAnalysis;
using Xunit;
using static Wellarex.Tests.SourceModelTests;

namespace Wellarex.Tests
{
    public class ConsoleTests
    {
        /// <summary>
        /// Both streams go to the same writer, so the returned text holds stdout and stderr
        /// interleaved in write order. The finally restores the original writers even if Main
        /// throws, so later tests do not keep writing into a discarded StringWriter.
        /// </summary>
        static (int exitCode, string output) Run(params string[] args)
        {
            TextWriter stdout = Console.Out;
            TextWriter stderr = Console.Error;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            Console.SetError(writer);
            try
            {
                // Tuple elements are evaluated left to right, so writer.ToString() runs after Main
                // has returned and sees all of its output.
                return (WellarexConsole.Program.Main(args), writer.ToString());
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
            }
        }

        [Fact]
        public void AnalysisPrintsSummaryAndWritesCsvs()
        {
            // The "out" subfolder does not exist yet, so the program has to create it.
            string folder = Path.Combine(Directory.CreateTempSubdirectory().FullName, "out");
            (int exitCode, string output) = Run(Sample("Sample.sln"), folder);
            Assert.Equal(0, exitCode);
            Assert.Contains("Summary of Sample", output);
            Assert.Contains("Cyclic Dependency: 1", output);
            Assert.Contains("Hotspots:", output);
            // The run still exits with 0 while reporting that something could not be analyzed.
            Assert.Contains("could not be analyzed", output);
            Assert.True(File.Exists(Path.Combine(folder, "Wellarex_Legacy_DesignSmells.csv")));
            Assert.True(File.Exists(Path.Combine(folder, "Wellarex_AnalysisSummary.csv")));
            // XDG_CONFIG_HOME is the temporary folder set by TestSetup, so this looks for the
            // spool file there and not in the user's real config folder.
            Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "Wellarex", "Wellarex.spool")));
        }

        [Fact]
        public void TrialAboveTheLocLimitGetsTheSummaryOnly()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            // The copied Core project file sits next to the generated source, so the project picks
            // up Big.cs.
            File.WriteAllText(Path.Combine(dir, "Big.csproj"), File.ReadAllText(Sample("Core/Core.csproj")));
            // 50,000 blank lines inside an otherwise trivial class push the source above the
            // trial's line-count limit.
            File.WriteAllText(Path.Combine(dir, "Big.cs"), "namespace Big\n{\n    public class Huge\n    {\n" + new string('\n', 50000) + "    }\n}\n");
            string folder = Path.Combine(dir, "out");
            (int exitCode, string output) = Run(Path.Combine(dir, "Big.csproj"), folder);
            Assert.Equal(0, exitCode);
            Assert.Contains(TelteRex.AppConstants.LIMITED_FUNCTIONALITY_TRIAL, output);
            Assert.Contains("Summary of Big", output);
            Assert.DoesNotContain("Hotspots:", output);
            // Comparing the exact list of file names also proves that no smell CSV was written.
            Assert.Equal(new[] { "Wellarex_AnalysisSummary.csv" }, Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName));
        }

        [Fact]
        public void TrendRunOfTwoVersions()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            (int exitCode, string output) = Run("-trend", folder, "v1=" + Sample("Trend/v1/Trend.csproj"), "v2=" + Sample("Trend/v2/Trend.csproj"));
            Assert.Equal(0, exitCode);
            // The two samples differ only in Switcher.Pick, which gains a default label and
            // returns x * 7 in v2.
            Assert.Contains("v2: introduced 1, remained 3, removed 1", output);
            Assert.True(File.Exists(Path.Combine(folder, "Wellarex_TrendSummary.csv")));

            // b keeps only Shape of Core (its other smells, architecture ones too, are removed); c drops the Core project.
            string shapeOnly = Directory.CreateTempSubdirectory().FullName;
            File.Copy(Sample("Core/Core.csproj"), Path.Combine(shapeOnly, "Core.csproj"));
            File.Copy(Sample("Core/Shapes/Shape.cs"), Path.Combine(shapeOnly, "Shape.cs"));
            (exitCode, output) = Run("-trend", folder, "a=" + Sample("Core/Core.csproj"), "b=" + Path.Combine(shapeOnly, "Core.csproj"), "c=" + Sample("Trend/v1/Trend.csproj"));
            Assert.Equal(0, exitCode);
            // The first version has nothing before it, so all 20 of its smells count as introduced
            // and none as remained or removed.
            Assert.Contains("a: introduced 20, remained 0, removed 0, total 20", output);
            foreach (string kind in new[] { "Design", "Impl", "Arch" })
                Assert.DoesNotContain(File.ReadAllLines(Path.Combine(folder, "Wellarex_" + kind + "SmellsTrend_a.csv")), l => l.EndsWith(",Removed"));
            // Rows read smell, namespace, type and status, and Shape's smell is new in b although
            // Shape itself was already in a.
            Assert.Contains("Unutilized Abstraction,Core.Shapes,Shape,Introduced", File.ReadAllLines(Path.Combine(folder, "Wellarex_DesignSmellsTrend_b.csv")));
        }

        [Fact]
        public void GitTrendChecksOutEachVersionOfACloneInAFolderWithSpaces()
        {
            // The space in "my clone" checks that the clone path reaches git in one piece.
            string clone = Path.Combine(Directory.CreateTempSubdirectory().FullName, "my clone");
            Directory.CreateDirectory(clone);
            // ArgumentList passes each argument separately, so no quoting is needed. The -c pairs
            // give git a commit identity without any global config. WaitForExit makes each git
            // step finish before the next one starts.
            void Git(params string[] args)
            {
                ProcessStartInfo start = new ProcessStartInfo("git") { WorkingDirectory = clone };
                foreach (string arg in new[] { "-c", "user.name=t", "-c", "user.email=t@t" }.Concat(args))
                    start.ArgumentList.Add(arg);
                Process.Start(start).WaitForExit();
            }
            Git("init", "-q");
            foreach (string version in new[] { "v1", "v2" })
            {
                // Each commit overwrites the working files with one version's samples, so HEAD~1
                // holds v1 and HEAD holds v2.
                foreach (string file in Directory.GetFiles(Sample("Trend/" + version)))
                    File.Copy(file, Path.Combine(clone, Path.GetFileName(file)), true);
                Git("add", "-A");
                Git("commit", "-qm", version);
            }
            // "old", a branch of the first version, is checked out although it exists already.
            Git("branch", "old", "HEAD~1");
            // The tag names the second commit, the v2 sources.
            Git("tag", "v2");
            string folder = Directory.CreateTempSubdirectory().FullName;
            (int exitCode, string output) = Run("-git", clone, folder, "old", "v2");
            Assert.Equal(0, exitCode);
            // The expected line is the same as in the project-based trend run, so checking out the
            // refs must reproduce the v1 and v2 sources.
            Assert.Contains("v2: introduced 1, remained 3, removed 1", output);

            TrendAnalysisProjects cancelled = new TrendAnalysisProjects();
            cancelled.InitiateCancel();
            // Cancelling before the call makes analyzeProjects_trend return an empty list, even
            // with a real clone and an existing ref.
            Assert.Empty(cancelled.analyzeProjects_trend(null, new List<string> { "old" }, clone, "bash", new List<string>()));
        }

        [Fact]
        public void CtrlCDuringTrendReportsCancelledAndWritesNothing()
        {
            // A cancelled run must leave this folder uncreated.
            string folder = Path.Combine(Directory.CreateTempSubdirectory().FullName, "out");
            // A separate process is used so that the interrupt reaches the console program's own
            // Ctrl+C handling and not the test host.
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in new[] { typeof(WellarexConsole.Program).Assembly.Location, "-trend", folder, "a=" + Sample("Trend/v1/Trend.csproj"),
                "b=" + Sample("Core/Core.csproj") + ";" + Sample("Legacy/Legacy.csproj"), "c=" + Sample("Trend/v2/Trend.csproj") })
                start.ArgumentList.Add(arg);
            using Process process = Process.Start(start);
            // Reading stdout until version b is announced makes the interrupt arrive after version
            // a and while b's two semicolon-separated projects are being analyzed.
            while (!process.StandardOutput.ReadLine().Contains("version: b"))
            {
            }
            // kill -INT sends SIGINT, so this test needs a Unix-like system.
            Process.Start("kill", "-INT " + process.Id).WaitForExit();
            // Both streams are read to the end before WaitForExit, so the child cannot block on a
            // full output pipe.
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            Assert.NotEqual(0, process.ExitCode);
            Assert.Contains("Trend analysis cancelled.", output);
            // No per-version "introduced" line may appear, so cancelling stops the run before any
            // trend result is printed.
            Assert.DoesNotContain("introduced", output);
            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void WrongArgumentsGiveUsage()
        {
            // With no arguments the program prints its usage text.
            Assert.Contains("Usage: WellarexConsole", Run().output);
            // A trend run with a single version is rejected with exit code 1.
            Assert.Equal(1, Run("-trend", "out", "v1=" + Sample("Trend/v1/Trend.csproj")).exitCode);
            // A .cs file is not accepted as the input to analyze.
            Assert.Equal(1, Run(Sample("Core/Shapes/Shape.cs"), "out").exitCode);
        }
    }
}

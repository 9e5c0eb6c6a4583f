using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wellarex.Tests
{
    internal static class TestSetup
    {
        // The log, spool and licence files go to a fresh application-data folder of the test run, not created yet.
        [ModuleInitializer]
        internal static void UseTemporaryAppData()
        {
            // A new GUID for each run keeps runs from sharing files.
            string dir = Path.Combine(Path.GetTempPath(), "wellarex-tests-" + Guid.NewGuid().ToString("N"), ".config");
            // The module initializer sets this before any test code reads it.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        }
    }
}

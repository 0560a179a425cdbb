using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Keeps the test run's LocalMachine registry in a folder of its own. Mono reads
    // MONO_REGISTRY_PATH when it first opens LocalMachine, and the server stand-in inherits it.
    static class TestRegistry
    {
        static TestRegistry()
        {
            Folder = Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Folder);
        }

        public static string Folder { get; private set; }
    }
}

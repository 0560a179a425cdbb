/*
 * Drives the IxriRio admin console in-process with command-line options and checks the settings it
 * leaves in the registry, the text it prints and its exit code. Run swaps Console.Out for a
 * StringWriter around Program.Main and then disposes the server registry, so the values are on
 * disk before Read opens a fresh accessor. Read uses the major version of the console's own
 * assembly, so it looks at the same server key Program writes. One test also starts
 * CameraStation.exe under mono on the same registry folder, so that the -backup option has a
 * server to reach.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using IxriRio;
using IxriRio.RegistryAccess;
using Telvonex.Net;
using Telvonex.Ralnono.RegistryAccess;
using Xunit;

namespace Tests
{
    public class IxriRioTests
    {
        public IxriRioTests()
        {
            // Every test reads or writes the test registry, so each one first checks that
            // TestRegistry.Folder is set.
            Assert.NotNull(TestRegistry.Folder);
        }

        static (int ExitCode, string Output) Run(params string[] args)
        {
            var output = new StringWriter();
            // The old writer is kept so the finally block restores it even when Main throws;
            // otherwise later tests would print into this StringWriter.
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                int exitCode = Program.Main(args);
                // Mono writes the registry to its files on closing the key, as at the process's end.
                RalnonoConsoleRegistry.Server.Dispose();
                return (exitCode, output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        static object Read(Func<RalnonoServerRegistryAccessor, object> getter)
        {
            // Read passes false because it writes nothing; the accessor is disposed before the
            // value is returned.
            using (var registry = new RalnonoServerRegistryAccessor(typeof(Program).Assembly.GetName().Version.Major, false))
            {
                return getter(registry);
            }
        }

        /// <summary>
        /// Each row holds an option, the text given for it, the typed value expected back and the
        /// getter that reads it. -N and -FN both set the friendly name, -WSN and -WSP both set the
        /// web service port, and the -PT words map manual to Manual, ie to IE and disable to None.
        /// </summary>
        public static IEnumerable<object[]> Options()
        {
            yield return new object[] { "-N", "Media Server", "Media Server", (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetServerFriendlyName()) };
            yield return new object[] { "-FN", "Lobby", "Lobby", (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetServerFriendlyName()) };
            yield return new object[] { "-P", "291", 291, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetPortNumberBase()) };
            yield return new object[] { "-W", "true", true, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetUseWebServices()) };
            yield return new object[] { "-WSN", "8081", 8081, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetWebServicePort()) };
            yield return new object[] { "-WSP", "8082", 8082, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetWebServicePort()) };
            yield return new object[] { "-SSL", "true", true, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetUseSsl()) };
            yield return new object[] { "-ME", "false", false, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetUseMetadataExchange()) };
            yield return new object[] { "-PX", "proxyhost", "proxyhost", (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetProxyHost()) };
            yield return new object[] { "-PP", "3128", 3128, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetProxyPort()) };
            yield return new object[] { "-BP", "*.local;example.com", "*.local;example.com", (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetProxyExceptions()) };
            yield return new object[] { "-BL", "true", true, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetProxyBypassLocals()) };
            yield return new object[] { "-PT", "manual", ProxyType.Manual, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetProxyType()) };
            yield return new object[] { "-PT", "ie", ProxyType.IE, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetProxyType()) };
            yield return new object[] { "-PT", "disable", ProxyType.None, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetProxyType()) };
            yield return new object[] { "-BC", "5", 5, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetBackupCount()) };
            yield return new object[] { "-BD", "/var/backups/station", "/var/backups/station", (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetBackupDirectory()) };
            yield return new object[] { "-IMP", "true", true, (Func<RalnonoServerRegistryAccessor, object>)(r => r.GetUseTradeshowProfiles()) };
        }

        [Theory]
        [MemberData(nameof(Options))]
        public void EachOptionWritesItsSetting(string option, string value, object expected, Func<RalnonoServerRegistryAccessor, object> getter)
        {
            // The exit code is not checked here, because some options, such as -P, also try a
            // service restart that fails in this setup.
            Run(option, value);

            Assert.Equal(expected, Read(getter));
        }

        [Fact]
        public void NameAndPortRestartTheServerAfterWriting()
        {
            var result = Run("-P", "300");

            // No service control manager under Mono: the restart can't reach the service.
            Assert.Equal(300, Read(r => r.GetPortNumberBase()));
            // The port is written before the restart is tried, so the setting stays even though
            // the run ends with exit code 1.
            Assert.Contains("can't be reached", result.Output);
            Assert.Equal(1, result.ExitCode);
        }

        [Fact]
        public void AWrongValuePrintsTheUsageAndWritesNothing()
        {
            Run("-P", "100");

            // A bad value anywhere stops the whole run: neither -P abc nor -PT auto is written, so
            // 100 from the first run stays.
            var result = Run("-P", "abc", "-PT", "auto");

            Assert.Equal(100, Read(r => r.GetPortNumberBase()));
            Assert.Contains("Sets server base port to -Pabc", result.Output);
            Assert.Contains("Sets the use of Proxy to auto", result.Output);
            // Nothing was written, so no restart is tried and its failure text is absent.
            Assert.DoesNotContain("can't be reached", result.Output);
            Assert.Equal(1, result.ExitCode);
        }

        [Theory]
        [InlineData]
        [InlineData("-X", "1")]
        [InlineData("-P")]
        public void NoOptionAnUnknownOneOrAMissingValuePrintsTheHelp(params string[] args)
        {
            // An empty argument list, the unknown -X and -P without a value all print the help,
            // which starts with the banner, and exit with 1.
            var result = Run(args);

            Assert.StartsWith("TELVONEX Admin Console", result.Output);
            Assert.Contains("-WSN Sets the port", result.Output);
            Assert.Equal(1, result.ExitCode);
        }

        [Theory]
        [InlineData("-start")]
        [InlineData("-stop")]
        [InlineData("-restart")]
        public void ServiceControlSaysTheServiceCantBeReached(string option)
        {
            var result = Run(option);

            // The message carries the default text of NotImplementedException, which the service
            // control raises here.
            Assert.Equal("The service TELVONEX Camera Station can't be reached: The method or operation is not implemented.", result.Output.Trim());
        }

        [Fact]
        public void BackupThroughTheServerMakesABackupFolder()
        {
            // A data folder with one file is made first, and the backup directory and count are
            // written through the console before the server starts.
            string data = Directory.CreateDirectory(Path.Combine(TestRegistry.Folder, "data")).FullName;
            string backups = Path.Combine(TestRegistry.Folder, "backups");
            File.WriteAllText(Path.Combine(data, "station.db"), "cameras");
            Run("-BD", backups, "-BC", "2");
            // The server is run from the test's base directory, where CameraStation.exe is looked
            // for, with the data folder as its argument.
            var start = new ProcessStartInfo("mono", "CameraStation.exe \"" + data + "\"")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            // MONO_REGISTRY_PATH points the child process at the test registry, so it sees the
            // backup settings just written.
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = TestRegistry.Folder;
            using (var server = Process.Start(start))
            {
                try
                {
                    // The test waits for the server's first output line before sending -backup.
                    Assert.StartsWith("Serving", server.StandardOutput.ReadLine());

                    var result = Run("-backup");

                    Assert.Contains("Current status of backup feature: Success", result.Output);
                    // Exactly one backup folder must appear, holding a copy of station.db with its
                    // text unchanged.
                    var backup = Assert.Single(Directory.GetDirectories(backups));
                    Assert.Equal("cameras", File.ReadAllText(Path.Combine(backup, "station.db")));
                }
                finally
                {
                    // Killing the server in finally stops it from outliving a failed assertion.
                    server.Kill();
                }
            }
        }

        [Fact]
        public void BackupWithoutTheServerFails()
        {
            // No server process is running in this test, so -backup reports failure and exits with
            // 1.
            var result = Run("-backup");

            Assert.Contains("Current status of backup feature: failure", result.Output);
            Assert.Equal(1, result.ExitCode);
        }
    }
}

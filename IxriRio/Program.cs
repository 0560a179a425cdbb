/*
 * Reads the admin console's arguments from left to right. -BACKUP, -START, -STOP and -RESTART act
 * at once, and every other argument must be a key of Settings followed by its value. A value the
 * setter rejects prints that option's usage and marks failure, but the loop goes on. After a
 * successful write, -N, -FN and -P restart the server. An unknown option, or an option with no
 * value after it, prints the help and returns 1 at once, even when earlier arguments have already
 * been applied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using IxriRio.Properties;
using IxriRio.RegistryAccess;
using Telvonex.Environments;
using Telvonex.Ralnono.ApplicationConstants;

namespace IxriRio
{
    ///<summary>
    ///The admin console: writes the server's settings and controls the server
    ///</summary>
    static class Program
    {
        ///<summary>
        /// The options that write a setting: the setter, its usage string and whether the server restarts after it
        ///</summary>
        static readonly Dictionary<string, (Func<string, bool> Set, Func<string> Usage, bool Restart)> Settings =
            new Dictionary<string, (Func<string, bool> Set, Func<string> Usage, bool Restart)>(StringComparer.OrdinalIgnoreCase)
        {
            { "-N", (ServiceSettings.SetName, () => Resources.Usage_Name, true) },
            { "-FN", (ServiceSettings.SetName, () => Resources.Usage_Name, true) },
            { "-P", (ServiceSettings.SetPort, () => Resources.Usage_Port, true) },
            { "-W", (ServiceSettings.SetUseWebServices, () => Resources.Usage_WebServices, false) },
            { "-WSN", (ServiceSettings.SetWebServicePort, () => Resources.Usage_WebServicePort, false) },
            { "-WSP", (ServiceSettings.SetWebServicePort, () => Resources.Usage_WebServicePort, false) },
            { "-SSL", (ServiceSettings.SetUseSsl, () => Resources.Usage_SSL, false) },
            { "-ME", (ServiceSettings.SetUseMetadataExchange, () => Resources.Usage_MetadataExchange, false) },
            { "-PT", (ServiceSettings.SetProxyType, () => Resources.Usage_UseManualProxy, false) },
            { "-PX", (ServiceSettings.SetProxyAddress, () => Resources.Usage_ProxyAddress, false) },
            { "-PP", (ServiceSettings.SetProxyPort, () => Resources.Usage_ProxyPort, false) },
            { "-BP", (ServiceSettings.SetBypassList, () => Resources.Usage_ProxyBypassAddresses, false) },
            { "-BL", (ServiceSettings.SetBypassProxy, () => Resources.Usage_BypassProxy, false) },
            { "-BC", (ServiceSettings.SetBackupCount, () => Resources.Usage_BackupCount, false) },
            { "-BD", (ServiceSettings.SetBackupDir, () => Resources.Usage_BackupDir, false) },
            { "-IMP", (ServiceSettings.SetUseTradeshowProfiles, () => Resources.Usage_IncreaseMediaProfile, false) },
        };

        internal static int Main(string[] args)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var version = assembly.GetName().Version;
            TelvonexEnvironment.Initialize(IxriRioConstants.CompanyName, IxriRioConstants.ProductName, IxriRioConstants.ProductSubName,
                version.ToString(), version.Major, Path.GetDirectoryName(assembly.Location), IxriRioConstants.ApplicationExpectsToBeElevated);
            RalnonoConsoleRegistry.Initialize();

            // With no arguments at all, only the help is printed and the exit code is 1.
            if (args.Length == 0)
            {
                return PrintHelp();
            }
            bool succeeded = true;
            for (int i = 0; i < args.Length; i++)
            {
                // Commands are matched on the upper-cased argument, and Settings uses
                // OrdinalIgnoreCase, so both kinds of option ignore case.
                switch (args[i].ToUpperInvariant())
                {
                    case "-BACKUP":
                        // The &= keeps the loop going after a failure: with "-BACKUP -START" and a
                        // failed backup, the service is still started and the exit code is 1.
                        succeeded &= Backup();
                        // Continue skips the Settings lookup below, because a command takes no
                        // value.
                        continue;
                    case "-START":
                        succeeded &= ControlService(Resources.Usage_Start, false, true);
                        continue;
                    case "-STOP":
                        succeeded &= ControlService(Resources.Usage_Stop, true, false);
                        continue;
                    case "-RESTART":
                        succeeded &= ControlService(Resources.Usage_Restart, true, true);
                        continue;
                }
                // i + 1 == args.Length means the option is the last argument, so it has no value;
                // "-P" alone prints the help.
                if (!Settings.TryGetValue(args[i], out var setting) || i + 1 == args.Length)
                {
                    return PrintHelp();
                }
                // Pre-incrementing consumes the value: for "-P 8080 -START", i becomes 1 here and
                // the next pass reads -START at 2.
                string value = args[++i];
                if (!setting.Set(value))
                {
                    // The usage text is a format string whose {0} receives the rejected value.
                    Console.WriteLine(setting.Usage(), value);
                    succeeded = false;
                }
                else if (setting.Restart)
                {
                    // The restart runs once per such option, so "-N a -P 1" restarts the server
                    // twice.
                    succeeded &= ControlService(Resources.Usage_Restart, true, true);
                }
            }
            return succeeded ? 0 : 1;
        }

        /// <summary>
        /// Returns 1 so that callers can return the help's result directly as the exit code.
        /// </summary>
        static int PrintHelp()
        {
            Console.WriteLine(Resources.Usage_Caption);
            Console.WriteLine(Resources.Usage_Help);
            return 1;
        }

        ///<summary>
        /// Asks the running server to back up its databases and prints the outcome
        ///</summary>
        static bool Backup()
        {
            bool succeeded;
            try
            {
                IpcOperations.Backup();
                succeeded = true;
            }
            catch (Exception)
            {
                // The server can't be reached (RemotingException), or it could not back up.
                succeeded = false;
            }
            // Usage_Backup is a format string that receives "Success" or "failure".
            Console.WriteLine(Resources.Usage_Backup, succeeded ? "Success" : "failure");
            return succeeded;
        }

        ///<summary>
        /// Stops and or starts the server's service, waiting for it at most the server's startup time
        ///</summary>
        static bool ControlService(string usage, bool stop, bool start)
        {
            // The same timeout applies separately to the stop wait and the start wait, so a
            // restart can wait up to twice this long.
            var timeout = TimeSpan.FromMinutes(RalnonoServerConstants.MaxServerStartupTimeInMinutes);
            try
            {
                using (var controller = new ServiceController(RalnonoServerConstants.ServiceName))
                {
                    // A stopped service is not stopped again, so -RESTART on a stopped service
                    // only starts it.
                    if (stop && controller.Status != ServiceControllerStatus.Stopped)
                    {
                        controller.Stop();
                        // WaitForStatus throws System.ServiceProcess.TimeoutException when the
                        // time runs out, and the filter below catches it.
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    }
                    if (start)
                    {
                        controller.Start();
                        controller.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    }
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is NotImplementedException || e is System.ServiceProcess.TimeoutException)
            {
                // Mono has no service control manager on Linux and throws NotImplementedException.
                Console.WriteLine("The service {0} can't be reached: {1}", RalnonoServerConstants.ServiceName, e.Message);
                // On failure the error message replaces the usage line, and false is returned.
                return false;
            }
            // The usage string passed in is printed as the success message.
            Console.WriteLine(usage);
            return true;
        }
    }
}

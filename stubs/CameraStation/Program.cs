// Stand-in for the TELVONEX Camera Station server, which can't be had here: a console program,
// started with the folder of its data, that serves IDatabaseBackupFacade over IPC to the admin
// console and backs that folder up for real, as the console's settings in the registry say.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using Ralnono.Server.Components.Admin;
using Ralnono.WellKnownObjects.RemoteFacades.Admin;
using Telvonex.Ralnono.RegistryAccess;

namespace CameraStation
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("Usage: CameraStation.exe DATA_FOLDER");
                return 1;
            }
            ChannelServices.RegisterChannel(new IpcServerChannel(IpcSettings.PortName), false);
            RemotingServices.Marshal(new DatabaseBackupFacade(Path.GetFullPath(args[0])), Telvonex.Ralnono.Ipc.IpcSettings.BackupInterfaceName);
            Console.WriteLine("Serving {0} on ipc://{1}/{2}", args[0], IpcSettings.PortName, Telvonex.Ralnono.Ipc.IpcSettings.BackupInterfaceName);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    class DatabaseBackupFacade : MarshalByRefObject, IDatabaseBackupFacade
    {
        const string BackupPrefix = "Backup-";
        readonly string dataFolder;

        public DatabaseBackupFacade(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        public override object InitializeLifetimeService()
        {
            // The served object lives as long as the server.
            return null;
        }

        /// <summary>
        /// Copies the data folder into a new folder under BackupDir and deletes the oldest backups,
        /// so that at most BackupCount remain. Both are read under the server's key of the admin
        /// console's major version, which is built with the same version as this program.
        /// </summary>
        public void BackupDatabases()
        {
            string backupDirectory;
            int? backupCount;
            using (var registry = new RalnonoServerRegistryAccessor(typeof(Program).Assembly.GetName().Version.Major, false))
            {
                backupDirectory = registry.GetBackupDirectory();
                backupCount = registry.GetBackupCount();
            }
            if (backupDirectory == null)
            {
                throw new InvalidOperationException("No backup directory is set.");
            }
            string backup = Path.Combine(backupDirectory, BackupPrefix + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture));
            Copy(new DirectoryInfo(dataFolder), Directory.CreateDirectory(backup));
            Console.WriteLine("Backed up {0} to {1}", dataFolder, backup);
            if (backupCount.HasValue)
            {
                var backups = new DirectoryInfo(backupDirectory).GetDirectories(BackupPrefix + "*").OrderBy(folder => folder.Name).ToList();
                foreach (var oldest in backups.Take(backups.Count - backupCount.Value))
                {
                    oldest.Delete(true);
                }
            }
        }

        static void Copy(DirectoryInfo source, DirectoryInfo target)
        {
            foreach (var file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(target.FullName, file.Name));
            }
            foreach (var folder in source.GetDirectories())
            {
                Copy(folder, target.CreateSubdirectory(folder.Name));
            }
        }
    }
}

/*
 * Asks the server process to back up its databases through a .NET Remoting IPC channel: it
 * registers a client channel, gets a proxy for IDatabaseBackupFacade and calls BackupDatabases on
 * that proxy.
 */
using System;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using Ralnono.WellKnownObjects.RemoteFacades.Admin;
using Telvonex.Ralnono.Ipc;

namespace IxriRio
{
    /// <summary>
    /// Executes Ipc operations.
    /// </summary>
    public static class IpcOperations
    {
        /// <summary>
        /// Requests the TelvonexCameraStation server to backup the databases.
        /// </summary>
        public static void Backup()
        {
            var clientChannel = new IpcChannel();
            ChannelServices.RegisterChannel(clientChannel, false);

            var databaseBackupFacade = (IDatabaseBackupFacade)Activator.GetObject(typeof(IDatabaseBackupFacade), IpcSettings.BackupInterface);
            if (databaseBackupFacade == null)
            {
                Console.WriteLine("Failed to communicate with remote server.");
                return;
            }

            ChannelServices.UnregisterChannel(clientChannel);

            databaseBackupFacade.BackupDatabases();
        }
    }
}

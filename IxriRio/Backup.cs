/*
 * Asks a remote server, over a .NET Remoting IPC channel, to back up its databases. Execute
 * registers a binary-formatted client channel, gets a proxy for the backup facade at the backup
 * interface URI, and then calls BackupDatabases on it.
 */
using Ralnono.WellKnownObjects.RemoteFacades.Admin;
using Telvonex.Ralnono.Ipc;
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;


namespace IxriRio
{
	public static class Backup
  {
    public static void Execute()
    {
      IpcClientChannel channel = new IpcClientChannel("IxriRio_BackupChannel", new BinaryClientFormatterSinkProvider());
      // A second Execute in the same process fails here, because the channel name is already
      // registered.
      ChannelServices.RegisterChannel(channel, false);

      IDatabaseBackupFacade backupFacade = (IDatabaseBackupFacade)Activator.GetObject(typeof(IDatabaseBackupFacade), RalnonoIpcInterfaces.BackupInterfaceUri.ToString());

      if (backupFacade == null)
      {
        Console.WriteLine("Failed to communicate with remote server.");
        return;
      }

      backupFacade.BackupDatabases();
    }
  }
}

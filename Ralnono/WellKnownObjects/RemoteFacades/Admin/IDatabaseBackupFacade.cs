namespace Ralnono.WellKnownObjects.RemoteFacades.Admin
{
    /// <summary>
    /// The server's remote object that backs up its databases, served over IPC.
    /// </summary>
    public interface IDatabaseBackupFacade
    {
        /// <summary>
        /// Backs up the server's databases; returns when the backup is done.
        /// </summary>
        void BackupDatabases();
    }
}

namespace Telvonex.Ralnono.Ipc
{
    /// <summary>
    /// Holds configuration data concerning inter-processing-communication between the client and the server.
    /// </summary>
    public static class IpcSettings
    {
        /// <summary>
        /// Gets the Ipc prefix. This is the URL-like prefix used when 
        /// identifying an IPC channel.
        /// </summary>
        public static readonly string IpcPrefix = "ipc://";

        /// <summary>
        /// The name of the backup interface.
        /// 
        /// The convention is to name the remote object after what it does.
        /// </summary>
        public static readonly string BackupInterfaceName = "backup";

        /// <summary>
        /// Gets the channel name.
        /// </summary>
        public static readonly string PortName = "83673337b8504f6fbb77c4fa6c25c167";

        /// <summary>
        /// Gets the name of the server channel.
        /// </summary>
        public static string ServerChannel
        {
            get
            {
                return IpcPrefix + PortName;
            }
        }

        /// <summary>
        /// Gets the backup interface.
        /// </summary>
        public static string BackupInterface
        {
            get
            {
                return ServerChannel + "/" + BackupInterfaceName;
            }
        }
    }
}

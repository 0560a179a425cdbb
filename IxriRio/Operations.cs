namespace IxriRio
{
    ///<summary>
    ///Provides operations for managins Telvonex server settings
    ///</summary>
    public static class Operations
    {
        ///<summary>
        /// Sets the server port number.
        ///</summary>
        public static void SetServerPortNumber(int port)
        {
            // No range check is made here, so a value outside the 1-65535 range in the help text
            // reaches the registry accessor as given.
            RegistryAccess.RalnonoConsoleRegistry.Server.SetPortNumberBase(port);
        }

        /// <summary>
        /// Sets the server friendly name.
        /// </summary>
        public static void SetServerFriendlyName(string serverFriendlyName)
        {
            // The name is forwarded as given, including null or an empty string.
            RegistryAccess.RalnonoConsoleRegistry.Server.SetServerFriendlyName(serverFriendlyName);
        }

        ///<summary>
        ///Sets proxy type to use
        ///</summary>
        public static void SetProxyType(Telvonex.Net.ProxyType proxyType)
        {
            // The value is stored through the accessor without being checked against the ProxyType
            // members.
            RegistryAccess.RalnonoConsoleRegistry.Server.SetProxyType(proxyType);
        }

        ///<summary>
        ///Sets proxy host to use
        ///</summary>
        public static void SetProxyHost(string proxyHost)
        {
            RegistryAccess.RalnonoConsoleRegistry.Server.SetProxyHost(proxyHost);
        }

        ///<summary>
        ///Sets proxy port to use
        ///</summary>
        public static void SetProxyPort(int proxyPort)
        {
            RegistryAccess.RalnonoConsoleRegistry.Server.SetProxyPort(proxyPort);
        }

        ///<summary>
        ///Sets proxy exceptions
        ///</summary>
        public static void SetProxyExceptions(string proxyExceptions)
        {
            // The exceptions string is passed whole; it is not split here on the semicolons shown
            // in the help example.
            RegistryAccess.RalnonoConsoleRegistry.Server.SetProxyExceptions(proxyExceptions);

        }

        ///<summary>
        ///Sets proxy bypass locals flag
        ///</summary>
        public static void SetProxyBypassLocals(bool proxyBypassLocals)
        {
            RegistryAccess.RalnonoConsoleRegistry.Server.SetProxyBypassLocals(proxyBypassLocals);
        }

        ///<summary>
        /// Sets Use Tradeshow Media Profiles flag
        ///</summary>
        public static void SetUseTradeshowProfiles(bool useTradeshowProfiles)
        {
            RegistryAccess.RalnonoConsoleRegistry.Server.SetUseTradeshowProfiles(useTradeshowProfiles);
        }

        ///<summary>
        /// Sets backup count
        ///</summary>
        public static void SetBackupCount(int backupCount)
        {
            // Zero or a negative count is passed through, since no bound is applied at this layer.
            RegistryAccess.RalnonoConsoleRegistry.Server.SetBackupCount(backupCount);
        }

        ///<summary>
        /// Sets backup dir
        ///</summary>
        public static void SetBackupDirectory(string backupDirectory)
        {
            // The path is stored as text only; the folder is neither checked for existence nor
            // created here.
            RegistryAccess.RalnonoConsoleRegistry.Server.SetBackupDirectory(backupDirectory);
        }

        ///<summary>
        /// Sets use web services flag
        ///</summary>
        public static void SetUseWebServices(bool useWebServices)
        {
            RegistryAccess.RalnonoConsoleRegistry.Server.SetUseWebServices(useWebServices);
        }

        ///<summary>
        /// Sets SSL flag
        ///</summary>
        public static void SetUseSsl(bool useSsl)
        {
            RegistryAccess.RalnonoConsoleRegistry.Server.SetUseSsl(useSsl);
        }

        ///<summary>
        /// Sets metadata exchange flag
        ///</summary>
        public static void SetUseMetadataExchange(bool useMetadataExchange)
        {
            RegistryAccess.RalnonoConsoleRegistry.Server.SetUseMetadataExchange(useMetadataExchange);
        }

        ///<summary>
        /// Sets web services port
        ///</summary>
        public static void SetWebServicePort(int webServicePort)
        {
            // The port is written without a range check.
            RegistryAccess.RalnonoConsoleRegistry.Server.SetWebServicePort(webServicePort);
        }

        ///<summary>
        /// Sets rtsp over http port
        ///</summary>
        public static void SetRtspOverHttpPort(int rtspOverHttpPort)
        {
            // Nothing in ServiceSettings calls this setter, so its value comes from callers
            // outside that class.
            RegistryAccess.RalnonoConsoleRegistry.Server.SetRtspOverHttpPort(rtspOverHttpPort);
        }
    }
}

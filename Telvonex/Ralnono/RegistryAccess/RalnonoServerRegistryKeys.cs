using Telvonex.Ralnono.ApplicationConstants;
using Telvonex.Text.FormattingTools;

namespace Telvonex.Ralnono.RegistryAccess
{
    /// <summary>
    /// Contains static information about the registry keys of TELVONEX Camera Station server.
    /// </summary>
    public static class RalnonoServerRegistryKeys
    {
        /// <summary>
        /// The path segments relating to this product: "Software\Telvonex Communications\TELVONEX Camera Station Server {version}".
        /// </summary>
        /// <param name="majorVersionNumber">The major version number.</param>
        public static string[] GetLocalMachineRegistryPathSegments(int majorVersionNumber)
        {
            // The path is relative to HKEY_LOCAL_MACHINE. For major version 5 the segments are
            // Software, Telvonex Communications and TELVONEX Camera Station Server 5. The company
            // segment comes from RalnonoClientConstants and the rest from RalnonoServerConstants; both
            // forward RalnonoCommonConstants, so they stay consistent. The version is formatted with
            // the invariant culture, so the segment never varies with locale. Each major version
            // gets its own key, so settings written under one major version are not seen by
            // another. The registry compares value names case-insensitively, so the lower-case
            // start of serverFriendlyName does not matter.
            return new []
            {
                "Software", RalnonoClientConstants.CompanyName, 
                StringFormat.InvariantCulture("{0} {1} {2}", RalnonoServerConstants.ProductName, RalnonoServerConstants.ProductSubName, majorVersionNumber)
            };
        }

        /// <summary>
        /// Gets the server friendly name key.
        /// </summary>
        public static readonly string ServerFriendlyNameKey = "serverFriendlyName";

        /// <summary>
        /// Gets the port number key.
        /// </summary>
        public static readonly string PortNumberKey = "PortNumberBase";

        /// <summary>
        /// Gets the reader quotas max array length key.
        /// </summary>
        public static readonly string ReaderRQuotasMaxArrayLengthKey = "ReaderQuotasMaxArrayLength";

        /// <summary>
        /// Gets the reader quotas max depth key.
        /// </summary>
        public static readonly string ReaderQuotasMaxDepthKey = "ReaderQuotasMaxDepth";

        /// <summary>
        /// Gets the serializer max items in object graph key.
        /// </summary>
        public static readonly string SerializerMaxItemsInObjectGraphKey = "SerializerMaxItemsInObjectGraph";

        /// <summary>
        /// Gets the proxy type key.
        /// </summary>
        public static readonly string ProxyTypeKey = "ProxyType";

        /// <summary>
        /// Gets the proxy address key.
        /// </summary>
        public static readonly string ProxyHostKey = "ProxyHost";

        /// <summary>
        /// Gets the proxy port key.
        /// </summary>
        public static readonly string ProxyPortKey = "ProxyPort";

        /// <summary>
        /// Gets the proxy exception key.
        /// </summary>
        public static readonly string ProxyExceptionKey = "ProxyException";

        /// <summary>
        /// Gets the proxy bypass locals key.
        /// </summary>
        public static readonly string ProxyBypassLocalsKey = "ProxyBypassLocals";

        /// <summary>
        /// Gets the backup count key.
        /// </summary>
        public static readonly string BackupCountKey = "BackupCount";

        /// <summary>
        /// Gets the backup directory key.
        /// </summary>
        public static readonly string BackupDirKey = "BackupDir";

        /// <summary>
        /// Gets the use tradeshow profiles key.
        /// </summary>
        public static readonly string UseTradeshowProfilesKey = "UseTradeshowProfiles";

        /// <summary>
        /// Gets the use web service key.
        /// </summary>
        public static readonly string UseWebServicesKey = "UseWebServices";

        /// <summary>
        /// Gets the use SSL key.
        /// </summary>
        public static readonly string UseSslKey = "UseSsl";

        /// <summary>
        /// Gets the use metadata exchange key.
        /// </summary>
        public static readonly string UseMetadataExchangeKey = "UseMetadataExchange";

        /// <summary>
        /// Gets the user web service port key.
        /// </summary>
        public static readonly string WebServicePortKey = "WebServicePort";

        /// <summary>
        /// Gets the user rtsp over http port key.
        /// </summary>
        public static readonly string RtspOverHttpPortKey = "RtspOverHttpPort";
    }
}

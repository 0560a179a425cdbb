using System.Collections.Generic;
using Telvonex.Ralnono.ApplicationConstants;
using Telvonex.Text.FormattingTools;

namespace Telvonex.Ralnono.RegistryAccess
{
    /// <summary>
    /// Holds registry information common for different version of the client.
    /// </summary>
    public static class RalnonoClientRegistryKeys
    {
        /// <summary>
        /// Gets the language key.
        /// </summary>
        public static readonly string LanguageKey = "Language";

        /// <summary>
        /// Gets the proxy type key.
        /// </summary>
        public static readonly string ProxyTypeKey = "ProxyType";

        /// <summary>
        /// Gets the proxy address key.
        /// </summary>
        public static readonly string ProxyAddressKey = "ProxyHost";

        /// <summary>
        /// Gets the proxy port key.
        /// </summary>
        public static readonly string ProxyPortKey    = "ProxyPort";

        /// <summary>
        /// Gets the proxy bypass locals key.
        /// </summary>
        public static readonly string ProxyBypassLocalsKey = "ProxyBypassLocals";

        /// <summary>
        /// Gets the proxy exception key.
        /// </summary>
        public static readonly string ProxyExceptionKey = "ProxyException";

        /// <summary>
        /// Gets the registry key for the local machine.
        /// </summary>
	    /// <param name="majorVersionNumber">The major version number.</param>
        /// <returns>The local machine path of the registry corresponding to the given <paramref name="majorVersionNumber"/>.</returns>
        internal static IList<string> GetLocalMachineRegistryPathSegments(int majorVersionNumber)
        {
            // The path is relative to HKEY_LOCAL_MACHINE. For major version 5 the segments are
            // Software, Telvonex Communications and TELVONEX Camera Station 5. The last segment is
            // formatted with the invariant culture, so it never varies with the machine's locale.
            return new[]
            {
                "Software",
                RalnonoClientConstants.CompanyName,
                StringFormat.InvariantCulture("{0} {1}", RalnonoClientConstants.ProductName, majorVersionNumber)
            };
        }

        /// <summary>
        /// Gets the registry key for current user.
        /// </summary>
        /// <param name="majorVersionNumber">The major version number.</param>
        /// <returns>The current user path of the registry corresponding to the given <paramref name="majorVersionNumber"/>.</returns>
        public static IList<string> GetCurrentUserRegistryPathSegments(int majorVersionNumber)
        {
            // Builds exactly the same segments as the local machine variant. Only the hive the
            // caller opens them under differs, so both hives share one relative path per major
            // version.
            return new[]
            {
                "Software",
                RalnonoClientConstants.CompanyName,
                StringFormat.InvariantCulture("{0} {1}", RalnonoClientConstants.ProductName, 
                    majorVersionNumber)
            };
        }
    }
}

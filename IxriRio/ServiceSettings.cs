using System;
using log4net;

namespace IxriRio
{
    ///<summary>
    ///Parses and sets server settings
    ///</summary>
    static class ServiceSettings
    {
        ///<summary>
        ///Set Server Base Port number
        ///</summary>
        /// <param name="value">Server Port number</param>
        internal static bool SetPort(string value)
        {
            int port;

            // TryParse fails on null, empty, non-numeric or out-of-int-range text, such as
            // "70000000000", and nothing is written then. A parsed value such as 70000 or -1 still
            // goes through, because no port range is enforced.
            if (!int.TryParse(value, out port))
            {
                return false;
            }

            Operations.SetServerPortNumber(port);
            return true;
        }

        ///<summary>
        ///Set Server Friendly Name
        ///</summary>
        ///<param name="value">Server Friendly Name</param>
        internal static bool SetName(string value)
        {
            // Every value counts as success, so an empty or null name is stored without complaint.
            Operations.SetServerFriendlyName(value);
            return true;
        }

        ///<summary>
        /// Set proxy address
        ///</summary>
        ///<param name="address">Proxy address</param>
        internal static bool SetProxyAddress(String address)
        {
            Operations.SetProxyHost(address);
            return true;
        }

        ///<summary>
        /// Set proxy port
        ///</summary>
        ///<param name="value">Proxy port</param>
        internal static bool SetProxyPort(String value)
        {
            // A missing or empty value is treated as "leave unchanged" and returns true without
            // writing, unlike SetPort, which returns false for empty input.
            if (!String.IsNullOrEmpty(value))
            {
                int port;
                if (!int.TryParse(value, out port))
                {
                    return false;
                }
                Operations.SetProxyPort(port);
            }
            return true;
        }

        ///<summary>
        /// Set bypass proxy address
        ///</summary>
        ///<param name="value">Proxy bypass address</param>
        internal static bool SetBypassProxy(String value)
        {
            bool bypass;
            // bool.TryParse accepts "true" or "false" in any case, with surrounding white space;
            // "1", "yes" or null make it return false.
            if (!bool.TryParse(value, out bypass))
            {
                return false;
            }
            Operations.SetProxyBypassLocals(bypass);
            return true;
        }

        ///<summary>
        /// Set proxy type
        ///</summary>
        ///<param name="value">"manual", "ie" or "disable"</param>
        internal static bool SetProxyType(String value)
        {
            Telvonex.Net.ProxyType proxyType;
            switch (value)
            {
                case "manual":
                    proxyType = Telvonex.Net.ProxyType.Manual;
                    break;
                case "ie":
                    proxyType = Telvonex.Net.ProxyType.IE;
                    break;
                case "disable":
                    proxyType = Telvonex.Net.ProxyType.None;
                    break;
                default:
                    return false;
            }
            Operations.SetProxyType(proxyType);
            return true;
        }

        ///<summary>
        /// Set bypass list
        ///</summary>
        ///<param name="bypassList">Bypass list</param>
        internal static bool SetBypassList(string bypassList)
        {
            // The list is stored verbatim with no check of the separators or addresses.
            Operations.SetProxyExceptions(bypassList);
            return true;
        }

        ///<summary>
        /// Set use tradeshow media profiles
        ///</summary>
        ///<param name="value">Use tradeshow profiles</param>
        internal static bool SetUseTradeshowProfiles(String value)
        {
            bool useTradeshowProfiles;
            if (!bool.TryParse(value, out useTradeshowProfiles))
            {
                return false;
            }
            Operations.SetUseTradeshowProfiles(useTradeshowProfiles);
            return true;
        }

        ///<summary>
        /// Set backup count
        ///</summary>
        ///<param name="value">Backup count</param>
        internal static bool SetBackupCount(String value)
        {
            int backupCount;
            // Parsing only confirms an integer, so "0" and "-3" are accepted and stored.
            if (!int.TryParse(value, out backupCount))
            {
                return false;
            }
            Operations.SetBackupCount(backupCount);
            return true;
        }

        ///<summary>
        /// Set backup dir
        ///</summary>
        ///<param name="backupDir">Backup dir</param>
        internal static bool SetBackupDir(String backupDir)
        {
            // The path is not validated, so any string, including an empty one, is reported as
            // success.
            Operations.SetBackupDirectory(backupDir);
            return true;
        }

        ///<summary>
        /// Set use web services
        ///</summary>
        ///<param name="value">Use Web Services</param>
        internal static bool SetUseWebServices(String value)
        {
            bool webServices;
            if (!bool.TryParse(value, out webServices))
            {
                return false;
            }
            Operations.SetUseWebServices(webServices);
            return true;
        }

        ///<summary>
        /// Set SSL
        ///</summary>
        ///<param name="value">Use SSL</param>
        internal static bool SetUseSsl(String value)
        {
            bool useSsl;
            if (!bool.TryParse(value, out useSsl))
            {
                return false;
            }
            Operations.SetUseSsl(useSsl);
            return true;
        }

        ///<summary>
        /// Set metadata exchange
        ///</summary>
        ///<param name="value">Use metadata exchange</param>
        internal static bool SetUseMetadataExchange(String value)
        {
            bool useMetadataExchange;
            if (!bool.TryParse(value, out useMetadataExchange))
            {
                return false;
            }
            Operations.SetUseMetadataExchange(useMetadataExchange);
            return true;
        }

        ///<summary>
        /// Set web services port
        ///</summary>
        ///<param name="value">Web services port</param>
        internal static bool SetWebServicePort(String value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                int webServicePort;
                if (!int.TryParse(value, out webServicePort))
                {
                    return false;
                }
                Operations.SetWebServicePort(webServicePort);
            }
            return true;
        }
    }
}

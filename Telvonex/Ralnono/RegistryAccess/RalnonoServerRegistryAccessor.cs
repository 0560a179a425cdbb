using System;
using Telvonex.Net;
using Telvonex.RegistryAccess;

namespace Telvonex.Ralnono.RegistryAccess
{
    /// <summary>
    /// Accesses registry information stored by the server or needed by the client.
    /// </summary>
    public class RalnonoServerRegistryAccessor : IDisposable
    {
        private readonly RegistryAccessor localMachineRoot;

        #region IDisposable implementation
        private bool disposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="RalnonoServerRegistryAccessor"/> class.
        /// </summary>
        /// <param name="majorVersionNumber">The major version number.</param>
        /// <param name="writable">If <c>true</c> the operation may execute write operations; <c>false</c> otherwise.</param>
        public RalnonoServerRegistryAccessor(int majorVersionNumber, bool writable)
        {
            // Writable mode creates any missing segments and needs LocalMachine write access.
            // RegistryHelper grants that only when
            // TelvonexEnvironment.ApplicationExpectsToBeElevated is true; otherwise it throws
            // InvalidOperationException. Read-only mode creates nothing and yields null when any
            // segment is missing.
            var key = writable
                          ? RegistryHelper.CreateRegistryKey(RegistryHiveType.LocalMachine, RalnonoServerRegistryKeys.GetLocalMachineRegistryPathSegments(majorVersionNumber))
                          : RegistryHelper.OpenRegistryKey(RegistryHiveType.LocalMachine, RalnonoServerRegistryKeys.GetLocalMachineRegistryPathSegments(majorVersionNumber), false);
            // allowNullKey is true, so a missing key does not fail construction. Every getter then
            // returns null and every setter throws InvalidOperationException. This instance owns
            // the key and closes it on Dispose.
            localMachineRoot = new RegistryAccessor(key, true);
        }

        /// <summary>
        /// Releases unmanaged and (optionally) managed resources
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> to release both managed and unmanaged resources; 
        /// <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls close the key only once. Reads or writes after
            // that act on a closed key and fail.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (localMachineRoot != null)
                    {
                        localMachineRoot.Dispose();
                    }
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Releases all resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Gets the port number.
        /// </summary>
        public int? GetPortNumberBase()
        {
            // Null means the value is absent or the key was not found. A value stored as anything
            // other than a DWORD makes GetInteger throw InvalidRegistryValueException.
            return localMachineRoot.GetInteger(RalnonoServerRegistryKeys.PortNumberKey);
        }

        /// <summary>
        /// Sets the port number.
        /// </summary>
        public void SetPortNumberBase(int port)
        {
            // Stored as a DWORD. Like every setter here, it needs an accessor created writable: a
            // read-only key rejects the write, and a missing key throws InvalidOperationException.
            localMachineRoot.Set(RalnonoServerRegistryKeys.PortNumberKey, port);
        }

        /// <summary>
        /// Gets the server FriendlyName.
        /// </summary>
        public string GetServerFriendlyName()
        {
            // Returns null when absent. Only a string value is accepted; any other kind throws
            // InvalidRegistryValueException.
            return localMachineRoot.GetString(RalnonoServerRegistryKeys.ServerFriendlyNameKey);
        }

        /// <summary>
        /// Sets the server FriendlyName.
        /// </summary>
        public void SetServerFriendlyName(string serverFriendlyName)
        {
            // Null throws ArgumentNullException from RegistryAccessor.Set; an empty string is
            // stored as it is.
            localMachineRoot.Set(RalnonoServerRegistryKeys.ServerFriendlyNameKey, serverFriendlyName);
        }

        /// <summary>
        /// Gets the reader quotas max array length.
        /// </summary>
        public int? GetReaderQuotasMaxArrayLength()
        {
            return localMachineRoot.GetInteger(RalnonoServerRegistryKeys.ReaderRQuotasMaxArrayLengthKey);
        }

        /// <summary>
        /// Sets the reader quotas max array length.
        /// </summary>
        public void SetReaderQuotasMaxArrayLength(int readerQuotasMaxArrayLength)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.ReaderRQuotasMaxArrayLengthKey, readerQuotasMaxArrayLength);
        }

        /// <summary>
        /// Gets the reader quotas max depth.
        /// </summary>
        public int? GetReaderQuotasMaxDepth()
        {
            return localMachineRoot.GetInteger(RalnonoServerRegistryKeys.ReaderQuotasMaxDepthKey);
        }

        /// <summary>
        /// Sets the reader quotas max depth.
        /// </summary>
        public void SetReaderQuotasMaxDepth(int readerQuotasMaxDepth)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.ReaderQuotasMaxDepthKey, readerQuotasMaxDepth);
        }

        /// <summary>
        /// Gets the serializer max items in object graph.
        /// </summary>
        public int? GetSerializerMaxItemsInObjectGraph()
        {
            return localMachineRoot.GetInteger(RalnonoServerRegistryKeys.SerializerMaxItemsInObjectGraphKey);
        }

        /// <summary>
        /// Sets the serializer max items in object graph.
        /// </summary>
        public void SetSerializerMaxItemsInObjectGraph(int serializerMaxItemsInObjectGraph)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.SerializerMaxItemsInObjectGraphKey, serializerMaxItemsInObjectGraph);
        }

        /// <summary>
        /// Gets the proxy type.
        /// </summary>
        public ProxyType? GetProxyType()
        {
            // Starts as null so an absent value stays null instead of becoming default(ProxyType).
            ProxyType? proxyType = null;
            var storedValue = localMachineRoot.GetInteger(RalnonoServerRegistryKeys.ProxyTypeKey);
            if (storedValue.HasValue)
            {
                // Cast without a range check: any stored integer comes through, including ones
                // that match no named ProxyType member.
                proxyType = (ProxyType)storedValue.Value;
            }
            return proxyType;
        }

        /// <summary>
        /// Sets the proxy type.
        /// </summary>
        public void SetProxyType(ProxyType proxyType)
        {
            // Stored as the enum's underlying integer, which GetProxyType casts back.
            localMachineRoot.Set(RalnonoServerRegistryKeys.ProxyTypeKey, (int)proxyType);
        }

        /// <summary>
        /// Gets the proxy host.
        /// </summary>
        public string GetProxyHost()
        {
            return localMachineRoot.GetString(RalnonoServerRegistryKeys.ProxyHostKey);
        }

        /// <summary>
        /// Sets the proxy host.
        /// </summary>
        public void SetProxyHost(string proxyHost)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.ProxyHostKey, proxyHost);
        }

        /// <summary>
        /// Gets the proxy port.
        /// </summary>
        public int? GetProxyPort()
        {
            int? proxyPort = null;
            var storedValue = localMachineRoot.GetInteger(RalnonoServerRegistryKeys.ProxyPortKey);
            // Stored 8080 returns 8080, but stored 0 returns null, the same as an absent value. A
            // port written as 0 therefore reads back as unset.
            if (storedValue.HasValue)
            {
                // Don't return zero value
                proxyPort = storedValue.Value == 0 ? null : storedValue;
            }
            return proxyPort;
        }

        /// <summary>
        /// Sets the proxy port.
        /// </summary>
        public void SetProxyPort(int proxyPort)
        {
            // Zero is written as it is, even though GetProxyPort reports it as null. No check
            // against the valid port range is made.
            localMachineRoot.Set(RalnonoServerRegistryKeys.ProxyPortKey, proxyPort);
        }

        /// <summary>
        /// Gets the proxy exceptions.
        /// </summary>
        public string GetProxyExceptions()
        {
            // Returned unparsed; null when absent.
            return localMachineRoot.GetString(RalnonoServerRegistryKeys.ProxyExceptionKey);
        }

        /// <summary>
        /// Sets the proxy exceptions.
        /// </summary>
        public void SetProxyExceptions(string proxyExceptions)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.ProxyExceptionKey, proxyExceptions);
        }

        /// <summary>
        /// Gets a value indicating whether to bypass the proxy for local addresses.
        /// </summary>
        public bool? GetProxyBypassLocals()
        {
            // Only DWORD 0 or 1 is accepted. Any other number, for example 2, throws
            // InvalidRegistryValueException instead of being read as true.
            return localMachineRoot.GetBoolean(RalnonoServerRegistryKeys.ProxyBypassLocalsKey);
        }

        /// <summary>
        /// Sets a value indicating whether to bypass the proxy for local addresses.
        /// </summary>
        public void SetProxyBypassLocals(bool proxyBypassLocals)
        {
            // Written as DWORD 1 or 0, the only values GetBoolean accepts back.
            localMachineRoot.Set(RalnonoServerRegistryKeys.ProxyBypassLocalsKey, proxyBypassLocals);
        }

        /// <summary>
        /// Gets the backup count.
        /// </summary>
        public int? GetBackupCount()
        {
            // Returned as stored; zero and negative counts are not filtered here.
            return localMachineRoot.GetInteger(RalnonoServerRegistryKeys.BackupCountKey);
        }

        /// <summary>
        /// Sets the backup count.
        /// </summary>
        public void SetBackupCount(int backupCount)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.BackupCountKey, backupCount);
        }

        /// <summary>
        /// Gets the backup dir.
        /// </summary>
        public string GetBackupDirectory()
        {
            // The path is checked for neither existence nor format, on read or on write.
            return localMachineRoot.GetString(RalnonoServerRegistryKeys.BackupDirKey);
        }

        /// <summary>
        /// Sets the backup dir.
        /// </summary>
        public void SetBackupDirectory(string backupDirectory)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.BackupDirKey, backupDirectory);
        }

        /// <summary>
        /// Gets a value indicating whether to use Web Services.
        /// </summary>
        /// <returns><c>true</c> to use Web Services; <c>false</c> otherwise.</returns>
        public bool? GetUseWebServices()
        {
            // Null means the value was never set, so the caller picks its own default. True and
            // false come only from a stored 1 or 0.
            return localMachineRoot.GetBoolean(RalnonoServerRegistryKeys.UseWebServicesKey);
        }

        /// <summary>
        /// Sets a value indicating whether to use Web Services.
        /// </summary>
        public void SetUseWebServices(bool value)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.UseWebServicesKey, value);
        }

        /// <summary>
        /// Gets a value indicating whether to use SSL.
        /// </summary>
        /// <returns><c>true</c> to use SSL; <c>false</c> otherwise.</returns>
        public bool? GetUseSsl()
        {
            return localMachineRoot.GetBoolean(RalnonoServerRegistryKeys.UseSslKey);
        }

        /// <summary>
        /// Sets a value indicating whether to use SSL.
        /// </summary>
        public void SetUseSsl(bool value)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.UseSslKey, value);
        }

        /// <summary>
        /// Gets a value indicating whether to use metadata exchange.
        /// </summary>
        /// <returns><c>true</c> to use metadata exchange; <c>false</c> otherwise.</returns>
        public bool? GetUseMetadataExchange()
        {
            return localMachineRoot.GetBoolean(RalnonoServerRegistryKeys.UseMetadataExchangeKey);
        }

        /// <summary>
        /// Sets a value indicating whether to use metadata exchange.
        /// </summary>
        public void SetUseMetadataExchange(bool value)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.UseMetadataExchangeKey, value);
        }

        /// <summary>
        /// Gets the port number of the service to use for service hosting.
        /// </summary>
        public int? GetWebServicePort()
        {
            // Read independently of PortNumberBase; nothing here checks that the two ports differ.
            return localMachineRoot.GetInteger(RalnonoServerRegistryKeys.WebServicePortKey);
        }

        /// <summary>
        /// Sets the port number of the service to use for service hosting.
        /// </summary>
        public void SetWebServicePort(int port)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.WebServicePortKey, port);
        }

        /// <summary>
        /// Gets the port number to use for RTSP over HTTP.
        /// </summary>
        public int? GetRtspOverHttpPort()
        {
            return localMachineRoot.GetInteger(RalnonoServerRegistryKeys.RtspOverHttpPortKey);
        }

        /// <summary>
        /// Sets the port number to use for RTSP over HTTP.
        /// </summary>
        public void SetRtspOverHttpPort(int port)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.RtspOverHttpPortKey, port);
        }

        /// <summary>
        /// Gets the use tradeshow profiles.
        /// </summary>
        public bool? GetUseTradeshowProfiles()
        {
            return localMachineRoot.GetBoolean(RalnonoServerRegistryKeys.UseTradeshowProfilesKey);
        }

        /// <summary>
        /// Sets the use tradeshow profiles.
        /// </summary>
        public void SetUseTradeshowProfiles(bool useTradeshowProfiles)
        {
            localMachineRoot.Set(RalnonoServerRegistryKeys.UseTradeshowProfilesKey, useTradeshowProfiles);
        }
    }
}

using System;
using Telvonex.Text.FormattingTools;
using log4net;
using Microsoft.Win32;

namespace Telvonex.RegistryAccess
{
    /// <summary>
    /// Accesses values from a given <see cref="RegistryKey"/>.
    /// </summary>
    public class RegistryAccessor : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger("Telvonex.RegistryAccess.RegistryAccessor");

        /// <summary>
        /// May be null in dummy mode. It is owned by this accessor and closed on Dispose.
        /// </summary>
        private readonly RegistryKey registryKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryAccessor"/> class.
        /// </summary>
        /// <param name="registryKey">The registry key.</param>
        public RegistryAccessor(RegistryKey registryKey) : this(registryKey, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryAccessor"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="registryKey"/> is <c>null</c>.</exception>
        public RegistryAccessor(RegistryKey registryKey, bool allowNullKey)
        {
            if (registryKey == null)
            {
                // Dummy mode: reads return null as if every value were absent, and writes throw
                // InvalidOperationException.
                if (allowNullKey)
                {
                    log.Debug("RegistryAccessor's key is null - operating in dummy mode.");
                }
                else
                {
                    throw new ArgumentNullException("registryKey");
                }
            }
            this.registryKey = registryKey;
        }

        #region IDisposable implementation
        private bool disposed = false;

        /// <summary>
        /// Releases all resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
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
            if (!disposed)
            {
                if (disposing)
                {
                    // In dummy mode the key is null and there is nothing to close.
                    if (registryKey != null) 
                        registryKey.Close();
                }
                disposed = true;    
            }
        }
        #endregion

        /// <summary>
        /// Gets the string value of a key.
        /// </summary>
        public string GetString(string keyName)
        {
            var value = GetValue(keyName);
            string returnValue = null;
            if (value != null)
            {
                // The type must match exactly. A REG_MULTI_SZ (string[]) or a DWORD stored under
                // this name throws instead of being converted.
                if (value.GetType() != typeof(string))
                {
                    throw new InvalidRegistryValueException(StringFormat.InvariantCulture("The value of {0} (type: {1}) is not of the expected type (string)", keyName, value.GetType()));
                }
                returnValue = (string)value;
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the integer value of a key.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <returns>The integer value, if present; null otherwise.</returns>
        public int? GetInteger(string keyName)
        {
            int? returnValue = null;
            var value = GetValue(keyName);
            if (value != null)
            {
                // Only REG_DWORD comes back as int. A REG_QWORD (long) or a numeric string throws
                // InvalidRegistryValueException instead of being parsed.
                if (value.GetType() != typeof(int))
                {
                    throw new InvalidRegistryValueException(StringFormat.InvariantCulture("The value of {0} (type: {1}) is not of the expected type (int)", keyName, value.GetType()));
                }
                returnValue = (int)value;
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the value of a key of the type boolean. The equivalent of <c>int</c> 0 -> <c>false</c>, <c>int</c> 1 -> <c>true</c>.
        /// </summary>
        public bool? GetBoolean(string keyName)
        {
            // Reuses GetInteger, so a value that is not a DWORD throws before the 0/1 check.
            var value = GetInteger(keyName);
            bool? returnValue = null;
            if (value.HasValue)
            {
                // The mapping is strict 0/1, so a stored 2 throws instead of counting as true.
                // This matches what Set(string, bool) writes.
                if (value.Value == 0)
                {
                    returnValue = false;
                }
                else if (value.Value == 1)
                {
                    returnValue = true;
                }
                else
                {
                    throw new InvalidRegistryValueException(StringFormat.InvariantCulture("The value of {0} is {1}. A boolean value only supports 0 or 1", keyName, value.Value));
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the value (object type) of a key.
        /// </summary>
        private object GetValue(string keyName)
        {
            // Empty names are rejected too, so the key's unnamed default value cannot be read
            // through this class.
            if (string.IsNullOrEmpty(keyName))
            {
                throw new ArgumentNullException("keyName");
            }
            // Dummy mode behaves as if the value were absent.
            if (registryKey == null)
            {
                return null;
            }
            // Returns null when the value does not exist. REG_EXPAND_SZ values come back with
            // environment variables already expanded.
            return registryKey.GetValue(keyName);
        }

        /// <summary>
        /// Sets the specified key name.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="value">The value.</param>
        /// <param name="valueKind">The type of the value that the key name will store.</param>
        private void Set(string keyName, object value, RegistryValueKind valueKind)
        {
            // Checked here rather than in the constructor, so a dummy accessor can still serve
            // reads.
            if (registryKey == null)
            {
                log.Error("RegistryAccessor's key is null. Set cannot be called!");
                throw new InvalidOperationException("The RegistryKey of this RegistryAccessor is null. Set cannot be called!");
            }
            // The key must have been opened writable; a read-only key makes SetValue throw
            // UnauthorizedAccessException.
            registryKey.SetValue(keyName, value, valueKind);
        }

        /// <summary>
        /// Sets the string value of a key.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="value">The value.</param>
        public void Set(string keyName, string value)
        {
            if (string.IsNullOrEmpty(keyName))
            {
                throw new ArgumentNullException("keyName");
            }
            // Null is refused instead of deleting or blanking the value.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            Set(keyName, value, RegistryValueKind.String);
        }

        /// <summary>
        /// Sets the specified key name.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="value">The value.</param>
        public void Set(string keyName, int value)
        {
            if (string.IsNullOrEmpty(keyName))
            {
                throw new ArgumentNullException("keyName");
            }
            Set(keyName, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Sets the specified key name.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="value">The value.</param>
        public void Set(string keyName, bool value)
        {
            if (string.IsNullOrEmpty(keyName))
            {
                throw new ArgumentNullException("keyName");
            }
            // Stored as DWORD 1 or 0, so GetBoolean can read it back.
            Set(keyName, value ? 1 : 0, RegistryValueKind.DWord);
        }
    }
}

using System;
using System.Collections.Generic;
using Telvonex.Environments;
using Telvonex.Text.FormattingTools;
using Microsoft.Win32;

namespace Telvonex.RegistryAccess
{
    /// <summary>
    /// Simplifies registry access operations.
    /// </summary>
    public static class RegistryHelper
    {
        /// <summary>
        /// Determines whether the application has the requested access to the given registry location.
        /// </summary>
        /// <param name="registryHive">The registry location.</param>
        /// <param name="writeAccess">if set to <c>true</c> [write access].</param>
        /// <returns>
        ///   <c>true</c> if the requested access is available; <c>false</c> otherwise.
        /// </returns>
        /// <exception cref="NotImplementedException">
        /// Thrown when the specified registry hive is not supported.
        /// </exception>
        public static bool ApplicationHasAccessToLocation(RegistryHiveType registryHive, bool writeAccess)
        {
            // The answer comes from configuration, not from the process token. The real registry
            // permission is tested only when the key is opened.
            switch (registryHive)
            {
                case RegistryHiveType.CurrentUser:
                    // The current user's hive is treated as always writable.
                    return true;
                case RegistryHiveType.LocalMachine:
                    // Specific to Windows Vista's security model
                    if (!writeAccess)
                    {
                        // Read access allowed for all
                        return true;
                    }
                    // LocalMachine writes are granted only when TelvonexEnvironment says the
                    // application expects elevation. Until Initialize has run, this is false.
                    return TelvonexEnvironment.ApplicationExpectsToBeElevated;
                default:
                    throw new NotImplementedException(StringFormat.InvariantCulture("The specified registry hive {0} is not supported.", registryHive));
            }
        }

        /// <summary>
        /// Asserts the application has the requested access to the given registry location.
        /// </summary>
        /// <param name="registryHive">The registry location.</param>
        /// <param name="writeAccess">if set to <c>true</c> [write access].</param>
        /// <exception cref="InvalidOperationException">Thrown when the application does not have the requested access.</exception>
        public static void AssertApplicationHasAccessToLocation(RegistryHiveType registryHive, bool writeAccess)
        {
            if (!ApplicationHasAccessToLocation(registryHive, writeAccess))
            {
                throw new InvalidOperationException(StringFormat.InvariantCulture("This application does not have the requested type of access to the registry under {0}.", registryHive));
            }
        }

        /// <summary>
        /// Creates a registry key.
        /// </summary>
        /// <param name="registryHive">The registry location under which to open the key.</param>
        /// <param name="pathSegments">The registry path segments of the key.</param>
        /// <exception cref="InvalidOperationException">Thrown when the specified key could not be created.</exception>
        public static RegistryKey CreateRegistryKey(RegistryHiveType registryHive, IList<string> pathSegments)
        {
            // Checked before touching the registry, so a non-elevated application fails with
            // InvalidOperationException instead of an access error part-way through the path.
            AssertApplicationHasAccessToLocation(registryHive, true);
            var keyStack = new Stack<RegistryKey>();
            // The hive root is never pushed, so it is never closed; only the keys opened here are.
            var rootKey = GetRootKey(registryHive);
            try
            {
                foreach (var partialKeyName in pathSegments)
                {
                    // CreateSubKey opens existing segments and creates missing ones, and returns
                    // writable keys.
                    var registryKey = rootKey.CreateSubKey(partialKeyName);
                    if (registryKey == null)
                    {
                        throw new InvalidOperationException(
                            StringFormat.InvariantCulture("Could not create the desired registry key {0} under {1}", partialKeyName, rootKey.Name));
                    }
                    keyStack.Push(registryKey);
                    rootKey = registryKey;
                }
            }
            catch
            {
                // The keys opened before the failing segment are closed before the error goes on.
                foreach (var openedKey in keyStack)
                {
                    openedKey.Close();
                }
                throw;
            }
            // Pop throws InvalidOperationException when pathSegments is empty. Otherwise the
            // deepest key is returned open, and the caller owns it.
            var createdRegistryKey = keyStack.Pop();
            // close all but the deepest key
            while (keyStack.Count != 0)
            {
                var partialRootKey = keyStack.Pop();
                partialRootKey.Close();
            }
            return createdRegistryKey;
        }

        /// <summary>
        /// Opens a registry key.
        /// </summary>
        /// <param name="registryHive">The registry location under which to open the key.</param>
        /// <param name="pathSegments">The registry path segments of the key.</param>
        /// <param name="writable">If <c>true</c> the operation may execute write operations; <c>false</c> otherwise.</param>
        public static RegistryKey OpenRegistryKey(RegistryHiveType registryHive, IList<string> pathSegments, bool writable)
        {
            AssertApplicationHasAccessToLocation(registryHive, writable);
            var keyStack = new Stack<RegistryKey>();
            var rootKey = GetRootKey(registryHive);
            foreach (var partialKeyName in pathSegments)
            {
                // A missing segment yields null. It is pushed so that the Pop below returns null
                // to the caller, and the loop stops there.
                var registryKey = rootKey.OpenSubKey(partialKeyName, writable);
                keyStack.Push(registryKey);
                if (registryKey == null)
                {
                    break;
                }
                rootKey = registryKey;
            }
            // Only the last pushed entry can be null, so the closing loop never meets null. An
            // empty path throws here as well.
            var openedRegistryKey = keyStack.Pop();
            // close all but the deepest key
            while (keyStack.Count != 0)
            {
                var partialRootKey = keyStack.Pop();
                partialRootKey.Close();
            }
            return openedRegistryKey;
        }

        /// <summary>
        /// Gets the root key.
        /// </summary>
        /// <param name="registryHive">The registry hive type.</param>
        /// <returns>Returns the root key associated with the given registry hive.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the registry hive is unsupported.</exception>
        private static RegistryKey GetRootKey(RegistryHiveType registryHive)
        {
            RegistryKey root;
            switch (registryHive)
            {
                case RegistryHiveType.CurrentUser:
                    root = Registry.CurrentUser;
                    break;
                case RegistryHiveType.LocalMachine:
                    root = Registry.LocalMachine;
                    break;
                default:
                    throw new InvalidOperationException("Unsupported registry hive type");
            }
            return root;
        }
    }
}

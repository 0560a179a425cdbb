/*
 * Tests the Telvonex registry accessor, the elevation check, the server registry accessor and the
 * two manual proxy builders. Each test gets a new subkey under HKLM\Software\Tests named by a
 * fresh GUID, so values written by one test never show up in another; the key is closed in
 * Dispose. Elevate re-initializes the static Telvonex environment, so each test that depends on
 * elevation sets it itself first.
 */
using System;
using System.Net;
using Microsoft.Win32;
using Telvonex.Environments;
using Telvonex.Ralnono.RegistryAccess;
using Telvonex.RegistryAccess;
using Xunit;

namespace Tests
{
    public class TelvonexTests : IDisposable
    {
        readonly RegistryKey key;

        public TelvonexTests()
        {
            Assert.NotNull(TestRegistry.Folder);
            // A new GUID per test instance keeps the subkeys of different tests apart.
            key = Registry.LocalMachine.CreateSubKey(@"Software\Tests\" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            key.Close();
        }

        static void Elevate(bool elevated)
        {
            // The last argument tells the environment whether the application expects elevation.
            TelvonexEnvironment.Initialize("Telvonex Communications", "TELVONEX Camera Station", "Tests", "1.0", 1, ".", elevated);
        }

        [Fact]
        public void RegistryAccessorReadsOnlyTheExpectedValueKinds()
        {
            key.SetValue("text", "291");
            key.SetValue("number", 291, RegistryValueKind.DWord);
            key.SetValue("wide", 291L, RegistryValueKind.QWord);
            var accessor = new RegistryAccessor(key);

            Assert.Equal("291", accessor.GetString("text"));
            // Only string values are read as strings and DWORD values as integers, and an absent
            // value reads as null.
            Assert.Equal(291, accessor.GetInteger("number"));
            Assert.Null(accessor.GetInteger("absent"));
            Assert.Throws<InvalidRegistryValueException>(() => accessor.GetString("number"));
            Assert.Throws<InvalidRegistryValueException>(() => accessor.GetInteger("text"));
            // A QWord holding 291 is refused, even though the number would fit in an integer.
            Assert.Throws<InvalidRegistryValueException>(() => accessor.GetInteger("wide"));
            Assert.Throws<ArgumentNullException>(() => accessor.Set("text", (string)null));
        }

        [Fact]
        public void BooleansAreStoredAsZeroOrOneAndNothingElseReads()
        {
            var accessor = new RegistryAccessor(key);
            accessor.Set("on", true);
            accessor.Set("off", false);
            accessor.Set("two", 2);

            // True is stored as the DWORD 1, and any number other than 0 or 1 throws when read as
            // a boolean.
            Assert.Equal(1, key.GetValue("on"));
            Assert.True(accessor.GetBoolean("on"));
            Assert.False(accessor.GetBoolean("off"));
            Assert.Throws<InvalidRegistryValueException>(() => accessor.GetBoolean("two"));
        }

        [Fact]
        public void ANullKeyReadsNothingAndRefusesWrites()
        {
            // The two-argument constructor with true accepts a null key, which the one-argument
            // constructor refuses.
            var dummy = new RegistryAccessor(null, true);

            Assert.Null(dummy.GetString("serverFriendlyName"));
            Assert.Null(dummy.GetBoolean("UseSsl"));
            // Reads through a null key give null for every value, while writes throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => dummy.Set("UseSsl", true));
            Assert.Throws<ArgumentNullException>(() => new RegistryAccessor(null));
        }

        [Fact]
        public void LocalMachineWritesNeedAnApplicationThatExpectsElevation()
        {
            Elevate(false);

            Assert.True(RegistryHelper.ApplicationHasAccessToLocation(RegistryHiveType.LocalMachine, false));
            Assert.True(RegistryHelper.ApplicationHasAccessToLocation(RegistryHiveType.CurrentUser, true));
            // Without elevation, reading LocalMachine and writing CurrentUser are allowed, but
            // writing LocalMachine is not, so opening the server accessor for writing throws.
            Assert.False(RegistryHelper.ApplicationHasAccessToLocation(RegistryHiveType.LocalMachine, true));
            Assert.Throws<InvalidOperationException>(() => new RalnonoServerRegistryAccessor(7, true));

            Elevate(true);

            Assert.True(RegistryHelper.ApplicationHasAccessToLocation(RegistryHiveType.LocalMachine, true));
        }

        [Fact]
        public void AMissingServerKeyReadsAsUnset()
        {
            // No server key exists for version 99, so reads give null and writes throw instead of
            // creating the key.
            using (var registry = new RalnonoServerRegistryAccessor(99, false))
            {
                Assert.Null(registry.GetPortNumberBase());
                Assert.Throws<InvalidOperationException>(() => registry.SetPortNumberBase(291));
            }
        }

        [Fact]
        public void AProxyPortOfZeroReadsAsUnset()
        {
            // Elevation is needed here because the accessor is opened for writing.
            Elevate(true);
            using (var registry = new RalnonoServerRegistryAccessor(8, true))
            {
                // A port of 0 is written but reads back as null, while 8080 reads back unchanged.
                registry.SetProxyPort(0);
                Assert.Null(registry.GetProxyPort());
                registry.SetProxyPort(8080);
                Assert.Equal(8080, registry.GetProxyPort());
            }
        }

        public static TheoryData<Func<string, int, string, bool, IWebProxy>> ManualProxies()
        {
            // Both builders are run through the same theory, so their outputs must match.
            return new TheoryData<Func<string, int, string, bool, IWebProxy>>
            {
                Telvonex.Net.Proxy.GetManualProxy,
                Telvonex.Ralnono.Net.Proxy.GetManualProxy,
            };
        }

        [Theory]
        [MemberData(nameof(ManualProxies))]
        public void BypassEntriesBecomeAnchoredExpressions(Func<string, int, string, bool, IWebProxy> getManualProxy)
        {
            var proxy = (WebProxy)getManualProxy("proxyhost", 3128, "*.local;host.example.com", true);

            Assert.Equal(new Uri("http://proxyhost:3128"), proxy.Address);
            Assert.True(proxy.BypassProxyOnLocal);
            // "*.local" becomes ".*\.local$": the star turns into .*, dots are escaped and the end
            // is anchored, while a plain host is also allowed an optional scheme prefix before it.
            Assert.Equal(new[] { @".*\.local$", @"((^.*//)|(^))host\.example\.com$" }, proxy.BypassList);
            // An empty exceptions string gives an empty bypass list.
            Assert.Empty(((WebProxy)getManualProxy("proxyhost", 3128, "", false)).BypassList);
        }
    }
}

/*
 * Builds IPC endpoint Uris by appending a fixed interface name to the server channel from
 * RalnonoIpcSettings, with a slash between them; the three properties share one helper.
 */
using System;

namespace Telvonex.Ralnono.Ipc
{
  public static class RalnonoIpcInterfaces
  {
    public static readonly string BackupInterfaceName  = "backup";
    public static readonly string LicenseInterfaceName = "license";
    public static readonly string StatusInterfaceName  = "status";

    /// <summary>
    /// Each read builds a new Uri from the current channel settings.
    /// </summary>
    public static Uri BackupInterfaceUri
    {
      get
      {
        return CombineChannelAndInterfaceName(BackupInterfaceName);
      }
    }
    public static Uri LicenseInterfaceUri
    {
      get 
      {
        return CombineChannelAndInterfaceName(LicenseInterfaceName);
      }
    }
    public static Uri RalnonoStatusInterfaceUri
    {
      get
      {
        return CombineChannelAndInterfaceName(StatusInterfaceName);
      }
    }

    private static Uri CombineChannelAndInterfaceName(string interfaceName)
    {
      // The channel is joined as is, so a trailing slash yields a double slash; the
      // single-argument Uri constructor throws UriFormatException unless the result is absolute.
      return new Uri(RalnonoIpcSettings.RalnonoServerIpcChannel + "/" + interfaceName);
    }
  }
}

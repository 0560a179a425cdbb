/*
 * Holds the server's fixed IPC port name and builds its channel URI from IpcConstants.IpcPrefix.
 */
namespace Telvonex.Ralnono.Ipc
{
  public static class RalnonoIpcSettings
  {
    public static readonly string RalnonoPortName = "83673337b8504f6fbb77c4fa6c25c167";

    public static string RalnonoServerIpcChannel
    {
      get { return IpcConstants.IpcPrefix + RalnonoPortName; }
    }
  }
}

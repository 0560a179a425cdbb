namespace Telvonex.Ralnono.Ipc 
{
  public static class IpcConstants 
  {
    public static readonly string IpcPrefix        = "ipc://";
    /// <summary>
    /// These names match the keys of the IpcChannel properties dictionary.
    /// </summary>
    public static readonly string AuthorizedGroup  = "authorizedGroup";
    public static readonly string PortName         = "portName";
    public static readonly string Name             = "name";
  }
}

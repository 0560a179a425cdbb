/*
 * Holds one fixed, assembly-internal string used as a port name.
 */
namespace Ralnono.Server.Components.Admin
{
    static class IpcSettings
    {
        /// <summary>
        /// Readonly, so it is assigned once when the class is initialized.
        /// </summary>
        internal static readonly string PortName = "83673337b8504f6fbb77c4fa6c25c167";
    }
}

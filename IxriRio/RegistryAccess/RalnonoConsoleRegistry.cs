using Telvonex.Environments;
using Telvonex.Ralnono.RegistryAccess;

namespace IxriRio.RegistryAccess
{
    ///<summary>
    ///Wrapper class around registry access
    ///</summary>
    public static class RalnonoConsoleRegistry
    {
        ///<summary>
        /// Ralnono Server Registry Accessor
        ///</summary>
        public static RalnonoServerRegistryAccessor Server { get; private set; }

        ///<summary>
        /// Initialize registry access
        ///</summary>
        public static void Initialize()
        {
            // The accessor is built for the product's major version, so settings are read and
            // written for the running product's version.
            // Server stays null until Initialize runs, and every Operations method dereferences
            // it, so this must run before any setting is changed.
            Server = new RalnonoServerRegistryAccessor(TelvonexEnvironment.ProductMajorVersion, true);
        }
    }
}

namespace Telvonex.RegistryAccess
{
    ///<summary>
    ///Enumeration of registry hives
    ///</summary>
    public enum RegistryHiveType
    {
        ///<summary>
        /// Local Machine
        ///</summary>
        LocalMachine,

        ///<summary>
        /// Current user
        ///</summary>
        CurrentUser
    }
}

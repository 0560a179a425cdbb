using System.Linq;

namespace Telvonex.Net
{
    ///<summary>
    ///Enumeration of proxy types
    ///</summary>
    public enum ProxyType
    {
        ///<summary>
        ///Do not use proxy
        ///</summary>
        None,
        /// <summary>
        /// Use manually configured proxy
        /// </summary>
        Manual,
        /// <summary>
        /// Fetch from proxy settings
        /// </summary>
        IE
    }
}

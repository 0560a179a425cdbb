namespace Telvonex.Ralnono.ApplicationConstants
{
    /// <summary>
    /// Holds all TelvonexCameraStation constants concerning the server application.
    /// </summary>
    public static class RalnonoServerConstants
    {
        /// <summary>
        /// Gets the name of the company: "Telvonex Communications".
        /// </summary>
        public static string CompanyName
        {
            // Forwarded from RalnonoCommonConstants so the server shares the company name used by the
            // client and the admin console.
            get
            {
                return RalnonoCommonConstants.CompanyName;
            }
        }

        /// <summary>
        /// Gets the product name: "TELVONEX Camera Station".
        /// </summary>
        public static string ProductName
        {
            // Combined with ProductSubName and the major version into the server registry segment:
            // major version 5 gives "TELVONEX Camera Station Server 5". It is the same string as
            // ServiceName.
            get
            {
                return RalnonoCommonConstants.ProductName;
            }
        }

        /// <summary>
        /// The product sub-name: "Server".
        /// </summary>
        public static readonly string ProductSubName = "Server";

        /// <summary>
        /// The name of the service: "TELVONEX Camera Station".
        /// </summary>
        public static readonly string ServiceName = "TELVONEX Camera Station";

        /// <summary>
        /// The maximum time to wait, in minutes, for the server application to start.
        /// </summary>
        public static readonly int MaxServerStartupTimeInMinutes = 2;

        /// <summary>
        /// Flag indicating if the server executable expects to be an administrator.
        /// </summary>
        public static readonly bool ApplicationExpectsToBeElevated = true;
    }
}

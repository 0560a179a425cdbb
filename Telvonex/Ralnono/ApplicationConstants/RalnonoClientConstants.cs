namespace Telvonex.Ralnono.ApplicationConstants
{
    /// <summary>
    /// Holds all TelvonexCameraStation constants concerning the client application.
    /// </summary>
    public static class RalnonoClientConstants
    {
        
        /// <summary>
        /// Gets the name of the company: "Telvonex Communications".
        /// </summary>
        public static string CompanyName
        {
            // Forwarded from RalnonoCommonConstants. RalnonoServerRegistryKeys takes its company segment
            // from this property, so the server registry path depends on it too.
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
            // Together with the major version this forms the client registry segment: major
            // version 5 gives "TELVONEX Camera Station 5".
            get
            {
                return RalnonoCommonConstants.ProductName;
            }
        }

        /// <summary>
        /// The sub name of the product: "Client".
        /// </summary>
        public static readonly string ProductSubName = "Client";

        /// <summary>
        /// No client component expects to be administrator.
        /// </summary>
        public static readonly bool ApplicationExpectsToBeElevated = false;
    }
}

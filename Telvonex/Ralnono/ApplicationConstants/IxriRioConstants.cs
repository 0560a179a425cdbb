namespace Telvonex.Ralnono.ApplicationConstants
{
    /// <summary>
    /// Holds all TelvonexCameraStation constants concerning the admin console application.
    /// </summary>
    public static class IxriRioConstants
    {
        /// <summary>
        /// Gets the name of the company: "Telvonex Communications".
        /// </summary>
        public static string CompanyName
        {
            // Reads through to RalnonoCommonConstants, so the admin console, client and server always
            // share one company name and therefore one company segment under Software.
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
            // Also forwarded rather than stored, so this value cannot drift from the one the other
            // components use.
            get
            {
                return RalnonoCommonConstants.ProductName;
            }
        }

        /// <summary>
        /// The sub name of the product: "AdminConsole".
        /// </summary>
        public static readonly string ProductSubName = "AdminConsole";

        /// <summary>
        /// Flag indicating if the application expects to be an administrator.
        /// </summary>
        public static readonly bool ApplicationExpectsToBeElevated = true;
    }
}

namespace Telvonex.Ralnono.ApplicationConstants
{
    /// <summary>
    /// Holds all TelvonexCameraStation constants, common for the client and the server applications.
    /// </summary>
    public static class RalnonoCommonConstants
    {
        /// <summary>
        /// Name of the company: "Telvonex Communications".
        /// </summary>
        public static readonly string CompanyName = "Telvonex Communications";

        /// <summary>
        /// The name of the product: "TELVONEX Camera Station".
        /// </summary>
        public static readonly string ProductName = "TELVONEX Camera Station";
    }
}

using System;
using System.IO;

namespace Telvonex.Environments
{
    /// <summary>
    /// Holds environmental state information concerning the application and the operating system.
    /// </summary>
    public static class TelvonexEnvironment
    {
        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        public static string CompanyName { get; private set; }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        public static string ProductName { get; private set; }

        /// <summary>
        /// Gets the name of the product sub.
        /// </summary>
        public static string ProductSubName { get; private set; }

        /// <summary>
        /// Gets the product version.
        /// </summary>
        public static string ProductVersion { get; private set; }

        /// <summary>
        /// Gets the user agent name.
        /// </summary>
        public static string UserAgentName
        {
            get
            {
                // Before Initialize both parts are null, and the result is a single space.
                return ProductName + " " + ProductVersion;
            }
        }

        /// <summary>
        /// Gets the product major version number.
        /// </summary>
        public static int ProductMajorVersion { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the application expects to run as elevated.
        /// </summary>
        public static bool ApplicationExpectsToBeElevated { get; private set; }

        /// <summary>
        /// The currently selected language code
        /// </summary>
        public static string LanguageCode { get; set; }

        /// <summary>
        /// Initializes the specified company name.
        /// </summary>
        /// <param name="companyName">The company name.</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="productSubName">Name of the product sub.</param>
        /// <param name="productVersion">The product version.</param>
        /// <param name="productMajorVersion">The major version number of the product.</param>
        /// <param name="applicationAssemblyDirectory">Location of the client executable.</param>
        /// <param name="appExpectsToBeElevated">If set to <c>true</c> the application expects to run as elevated.</param>
        public static void Initialize
            (string companyName, string productName, string productSubName, string productVersion, 
             int productMajorVersion, string applicationAssemblyDirectory, bool appExpectsToBeElevated)
        {
            // This must run before any registry write. RegistryHelper reads
            // ApplicationExpectsToBeElevated, which stays false until it is set here, so
            // LocalMachine writes are refused until then. LanguageCode is not set here. Calling
            // again overwrites every value.
            CompanyName = companyName;
            ProductName = productName;
            ProductSubName = productSubName;
            ProductVersion = productVersion;
            ProductMajorVersion = productMajorVersion;
            ApplicationExpectsToBeElevated = appExpectsToBeElevated;
            ApplicationAssemblyDirectory = applicationAssemblyDirectory;
        }

        /// <summary>
        /// Gets the common application data folder path.
        /// </summary>
        public static string CommonApplicationDataFolderPath
        {
            get
            {
                // The folder is machine-wide, not per user, so every account on the machine shares
                // it.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
        }

        /// <summary>
        /// Gets the path of the company application data folder.
        /// </summary>
        public static string CompanyApplicationDataFolderPath
        {
            get
            {
                // Appends CompanyName to the common data folder, for example that folder plus
                // Telvonex Communications. Before Initialize, CompanyName is null and Path.Combine
                // throws ArgumentNullException.
                return Path.Combine(CommonApplicationDataFolderPath, CompanyName);
            }
        }

        /// <summary>
        /// Gets the application assembly directory.
        /// </summary>
        public static string ApplicationAssemblyDirectory { get; private set; }
    }
}

using System;
using System.Net;

namespace Telvonex.Net
{
    /// <summary>
    /// Static proxy utility. Used for calling and wrapping the built in framework proxy objects.
    /// </summary>
    public static class Proxy
    {
        /// <summary>
        /// This prefix lets a pattern match whether the host starts the string or follows a scheme
        /// and "//".
        /// </summary>
        private const string RegexpStart = "((^.*//)|(^))";
        
        /// <summary>
        /// Gets the disabled proxy.
        /// </summary>
        public static IWebProxy DisabledProxy
        {
            get
            {
                // A WebProxy with no address sends every request directly.
                return new WebProxy();
            }
        }

        /// <summary>
        /// Gets the internet explorer proxy.
        /// </summary>
        public static IWebProxy IEProxy
        {
            get
            {
                return WebRequest.GetSystemWebProxy();
            }
        }

        /// <summary>
        /// Gets the manual proxy.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="port">The port.</param>
        /// <param name="bypassList">The bypass list.</param>
        /// <param name="bypassLocal">if set to <c>true</c> [bypass local].</param>
        public static IWebProxy GetManualProxy(string address, int port, string bypassList, bool bypassLocal)
        {
            var bypassExpressions = MakeRegExByPassList(bypassList);
            // Address and port are joined as host:port; proxyhost and 3128 give proxyhost:3128.
            return new WebProxy(address + ":" + port, bypassLocal, bypassExpressions);
        }

        private static string[] MakeRegExByPassList(string bypassList)
        {
            // Null or empty means no bypass entries at all.
            if (string.IsNullOrEmpty(bypassList))
            {
                return new string[]{};
            }
            var bypassDomains = bypassList.Split(new[] { ';' });
            for (int i = 0; i < bypassDomains.Length; i++)
            {
                bypassDomains[i] = FixBeginingOfLineExpressions(bypassDomains[i].Replace(".", "\\.").Replace("*", ".*") + "$");
            }
            return bypassDomains;
        }

        private static string FixBeginingOfLineExpressions(string theExpression)
        {
            if (!theExpression.StartsWith(".*", StringComparison.Ordinal))
            {
                return RegexpStart + theExpression;
            }
            return theExpression;
        }
    }
}

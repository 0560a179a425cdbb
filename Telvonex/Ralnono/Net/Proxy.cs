/*
 * Builds IWebProxy instances: a direct connection, the system default proxy, or a manual proxy
 * whose semicolon-separated bypass list becomes regular expressions. Each property read returns a
 * new instance.
 */
using System.Net;

namespace Telvonex.Ralnono.Net
{
	/// <summary>
  /// Providing functionality related to proxies for RALNONO licesing manager
	/// </summary>
	public static class Proxy
  {
    /// <summary>
    /// Anchors a pattern at the start of the URI or right after a scheme's //.
    /// </summary>
    private const string RegexpStart = "((^.*//)|(^))";

    public static IWebProxy DisabledProxy
    {
      get
      {
        return new WebProxy();
      }
    }

    public static IWebProxy IEProxy
    {
      get
      {
        return WebRequest.GetSystemWebProxy();
      }
    }

    public static IWebProxy GetManualProxy(string address, int port, string bypassList, bool bypassLocal)
    {
      string[] theBypassRegExs = MakeRegExByPassList(bypassList);
      // The port is appended as address:port, and bypassLocal lets local addresses skip the proxy.
      return new WebProxy(address + ":" + port, bypassLocal, theBypassRegExs);
    }

    private static string[] MakeRegExByPassList(string bypassList)
    {
      if (string.IsNullOrEmpty(bypassList)) {
        return new string[] { };
      }

      string[] theAddresses = bypassList.Split(';');
      for (int theAddressIndex = 0; theAddressIndex < theAddresses.Length; ++theAddressIndex)
      {
        theAddresses[theAddressIndex] = FixBeginingOfLineExpressions(theAddresses[theAddressIndex].Replace(".", "\\.").Replace("*", ".*") + "$");
      }

      return theAddresses;
    }

    private static string FixBeginingOfLineExpressions(string theExpression)
    {
      if (!theExpression.StartsWith(".*"))
        return RegexpStart + theExpression;
      else
        return theExpression;
    }
  }
}

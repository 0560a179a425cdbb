using System.Globalization;

namespace Telvonex.Text.FormattingTools
{
    /// <summary>
    /// Wraps parts of the functionallity in the <c>System.String</c> class.
    /// </summary>
    public static class StringFormat
    {
        /// <summary>
        /// Replaces the format item in a specified System.String with the text equivalent
        /// of the value of a corresponding System.Object instance in a specified array.
        /// A parameter specifies the culture used to format the value.
        /// </summary>
        public static string CurrentCulture(string format, params object[] args)
        {
            // Meant for text shown to the current user; the result differs between locales.
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Replaces the format item in a specified System.String with the text equivalent
        /// of the value of a corresponding System.Object instance in a specified array.
        /// A parameter specifies the culture used to format the value.
        /// 
        /// Culture-specific formatting information is from the InvariantCulture.
        /// </summary>
        public static string InvariantCulture(string format, params object[] args)
        {
            // Used for registry path segments and exception text, so the same arguments give the
            // same string whatever the machine's locale.
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}

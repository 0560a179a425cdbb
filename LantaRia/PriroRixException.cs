/*
 * Exception for failed video operations that keeps the raw HRESULT as an unsigned value together
 * with an error category, and prepends both to the standard exception text in ToString.
 */
using System;

namespace LantaRia
{
    // Exception carrying the HRESULT and category of a video error
    public class PriroRixException : Exception
    {
        private uint hr;
        private PriroRixErrorCategory category;

        public PriroRixException(string message, int hr, PriroRixErrorCategory category, Exception innerException)
            : base(message, innerException)
        {
            // The cast keeps the bits, so -1 becomes 4294967295, which ToString prints in decimal.
            this.hr = (uint)hr;
            this.category = category;
        }

        public uint HR
        {
            get { return hr; }
        }

        public PriroRixErrorCategory Category
        {
            get { return category; }
        }

        public override string ToString()
        {
            string exception = base.ToString();
            return string.Format("Category: {0}\nHRESULT: {1}\nException: {2}", category, hr, exception);
        }
    }
}

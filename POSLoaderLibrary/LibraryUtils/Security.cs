using System;

namespace POSLoaderLibrary.LibraryUtils
{
    /// <summary>
    /// Turns an authorization code typed by the user back into its packed registration word.
    /// </summary>
    public static class Security
    {
        /// <summary>
        /// Reads the code as a base-36 number, most significant character first, with the digit
        /// values of Utils.ToBase36. A character outside that alphabet, or a code too large for
        /// 64 bits, throws.
        /// </summary>
        public static UInt64 Decode(string code)
        {
            UInt64 qwData = 0;
            foreach (char c in code)
            {
                int digit = Utils.ToBase36(c);
                if (digit < 0)
                    throw new FormatException("Invalid character in authorization code: " + c);
                qwData = checked(qwData * 36 + (UInt64)digit);
            }
            return qwData;
        }
    }
}

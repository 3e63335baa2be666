using System;

namespace POSLoaderLibrary.LibraryUtils
{
    /// <summary>
    /// Registration data packed into one 64-bit word, from the lowest bit up: serial number (32
    /// bits), activation period (11), firmware minor version (7), firmware major version (7),
    /// product (5) and model (2).
    /// </summary>
    public class RegData
    {
        private const int SERIAL_SHIFT = 0, SERIAL_BITS = 32;
        private const int PERIOD_SHIFT = 32, PERIOD_BITS = 11;
        private const int MINOR_SHIFT = 43, MINOR_BITS = 7;
        private const int MAJOR_SHIFT = 50, MAJOR_BITS = 7;
        private const int PRODUCT_SHIFT = 57, PRODUCT_BITS = 5;
        private const int MODEL_SHIFT = 62, MODEL_BITS = 2;

        private UInt64 qwData;

        public RegData()
        {
        }

        /// <summary>
        /// Reads the fields back from a packed word, such as a decoded authorization code.
        /// </summary>
        public RegData(ref UInt64 qwData)
        {
            this.qwData = qwData;
        }

        /// <summary>
        /// The product is the number that the model name starts with ("4125/4126" gives 4125),
        /// kept to the low bits of its field.
        /// </summary>
        public void PutProduct(string model)
        {
            string digits = model.Trim();
            int end = 0;
            while (end < digits.Length && char.IsDigit(digits[end]))
                end++;
            Put(PRODUCT_SHIFT, PRODUCT_BITS, UInt64.Parse(digits.Substring(0, end)) & ((1UL << PRODUCT_BITS) - 1));
        }

        public void PutSerialNumber(UInt32 serialNumber)
        {
            Put(SERIAL_SHIFT, SERIAL_BITS, serialNumber);
        }

        /// <summary>
        /// A version "major.minor", such as "17.01".
        /// </summary>
        public void PutFirmwareVersion(string version)
        {
            string[] parts = version.Split('.');
            Put(MAJOR_SHIFT, MAJOR_BITS, UInt64.Parse(parts[0]));
            Put(MINOR_SHIFT, MINOR_BITS, UInt64.Parse(parts[1]));
        }

        public void PutActivationPeriod(int period)
        {
            Put(PERIOD_SHIFT, PERIOD_BITS, checked((UInt64)period));
        }

        public void PutModel(int model)
        {
            Put(MODEL_SHIFT, MODEL_BITS, checked((UInt64)model));
        }

        public UInt64 GetRegCode()
        {
            return qwData;
        }

        private void Put(int shift, int bits, UInt64 value)
        {
            UInt64 mask = (1UL << bits) - 1;
            if (value > mask)
                throw new ArgumentOutOfRangeException(nameof(value), value, "Does not fit in " + bits + " bits");
            qwData = (qwData & ~(mask << shift)) | (value << shift);
        }
    }
}

using System.IO;

namespace POSLoaderLibrary
{
    /// <summary>
    /// File names, markers and network settings shared by the library, the terminal stand-in and
    /// the loader INI.
    /// </summary>
    public static class LibraryConstants
    {
        // Files at the root of the terminal's FTP server
        public const string SERIAL_NUM_FILE = "serial.txt";
        public const string SOFTWARE_VER_FILE = "version.txt";
        public const string LIFETIME_WARRANTY_FILE = "lifetime.txt";

        // Markers inside those files
        public const string SERIAL = "SERIAL";
        public const string PRODUCT = "PRODUCT";
        public const string VERSION = "VERSION";
        public const string SOFTWARE = "SOFTWARE";
        public const string ICD = "ICD";
        public const string LIFE_TIME_WARRANTY = "LIFETIME WARRANTY";

        // Loader INI in the Resources folder next to the program
        public const string LOADER_INI_FILE = "POSLoader.ini";
        public const string POSTYPE_MV = "MV";
        public const string POSTYPE_HD = "HD";
        public const string OBNOFEN_CONTACT1_START = "[Contact1]";
        public const string OBNOFEN_CONTACT2_START = "[Contact2]";
        public const string WEB_STRING = "Web=";

        // Network
        public const int DISCOVERY_PORT = 5051;
        public const int FTP_PORT = 21;
        public const string FTP_USER = "anonymous";
        public const string FTP_PASSWORD = "anonymous";
        public const int PING_TIMEOUT = 2000;

        // Local folder for the log and for copies of the terminal's files
        public static readonly string WORKING_FOLDER = Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Brimeto");
        public const string LOG_FILE = "POSLoader.log";
    }
}

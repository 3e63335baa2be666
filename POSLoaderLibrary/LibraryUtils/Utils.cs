/*
 * Static helpers for a POS loader that read device metadata and resource files from disk and check
 * an authorization code. The version, serial and warranty readers take a directory and join it
 * with fixed file names from LibraryConstants. The firmware, type and license readers take a full
 * file path instead. GetPOSModel and RetrieveFirmwareVersion also write their results into the
 * shared POSDevice singleton, so code that reads those fields depends on them having run first.
 * Most read and parse failures are caught and printed (isAuthCodeValid logs them instead), and the
 * method returns its empty default; DeleteFile and ListArchiveEntries let exceptions reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FluentFTP;
using System.Text;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using SharpCompress.Readers;
using SharpCompress.Writers;
using System.Reflection;
using POSLoaderLibrary.POSDevice;

namespace POSLoaderLibrary.LibraryUtils
{
    public static class Utils
    {
        /// <summary>
        /// Set once when the class is first used: the folder of the entry assembly. GetPOSModel and
        /// GetContactInfo both read the loader ini file from its Resources subfolder.
        /// </summary>
        private static string applicationDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

        /// <summary>
        /// Gets the operating environment (1 = Windows, 2 = Unix, 0 = other)
        /// </summary>
        /// <returns>Environment identifier</returns>
        public static int GetEnvironment()
        {
            // Stays 0 for any platform not listed below, such as MacOSX.
            int environment = 0;
            // System.Environment is written out in full because the bare name Environment here
            // refers to the enum whose values are returned. The four Windows case labels fall
            // through to a single assignment.
            switch (System.Environment.OSVersion.Platform)
            {
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                case PlatformID.WinCE:
                    environment = (int)Environment.Windows;
                    break;
                case PlatformID.Unix:
                    environment = (int)Environment.Unix;
                    break;
            }
            return environment;
        }

        /// <summary>
        /// Reads the whole content of a file
        /// </summary>
        /// <param name="path">File path</param>
        /// <returns>File content, or null if the file does not exist</returns>
        public static string ReadFileContent(string path)
        {
            // Stays null when the file is missing or reading fails, so callers test the result
            // with IsNullOrEmpty rather than against an empty string.
            string content = null;
            try
            {
                if (File.Exists(path))
                {
                    FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(fs, Encoding.UTF8);
                    content = sr.ReadToEnd();
                    // Closing the reader also closes the underlying FileStream.
                    sr.Close();
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return content;
        }

       /// <summary>
        /// Parses Version File to obtain Serial Number
        /// </summary>
        internal static String RetrieveSerialNum(string FilePath)
        {
            // A missing file gives null from ReadFileContent, which takes the else branch and
            // returns an empty serial.
            String SerialCtxt = ReadFileContent(Path.Combine(FilePath, LibraryConstants.SERIAL_NUM_FILE));
            String serialNo = "";
            if (!String.IsNullOrEmpty(SerialCtxt))
            {
                try
                {
                    using (StringReader reader = new StringReader(SerialCtxt))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Every line containing the marker is split, so if several lines
                            // match, the last one wins.
                            if (line.IndexOf(LibraryConstants.SERIAL) >= 0)
                            {
                                // A null separator array splits on whitespace, and
                                // RemoveEmptyEntries drops repeated spaces. For example, "X
                                // 12345" gives ["X", "12345"], and the second token is kept. A
                                // matching line with only one token throws, and the catch keeps
                                // whatever serial was found before.
                                string[] arr = line.Split(null as char[], StringSplitOptions.RemoveEmptyEntries);
                                serialNo = arr[1];
                            }
                        }
                    }
                    Console.WriteLine("Serial Number : " + serialNo);
                }
                catch (Exception)
                {
                    Console.WriteLine("Failed to obtain Serial Number");
                }
            }
            else
            {
                Console.WriteLine("Failed to obtain Serial Number");
            }
            return serialNo;
        }

        /// <summary>
        /// Gets the POS type model number
        /// </summary>
        /// <param name="POSType">POS type</param>
        public static string GetPOSModel(string POSType)
        {
            string posModel = string.Empty;

            try
            {

                // The same Resources ini file that GetContactInfo reads.
                String filename = Path.Combine(applicationDirectory, "Resources", LibraryConstants.LOADER_INI_FILE);

                if (File.Exists(filename))
                {

                    using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                    using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                    {

                        string line;

                        // Reading stops at the first empty line as well as at end of file, so
                        // entries after a blank line are never checked.
                        while (!string.IsNullOrEmpty(line = sr.ReadLine()))
                        {
                            // Each line is expected as a two-character type, a separator, then the
                            // model, so "AB,1234" gives type "AB" and model "1234". A line shorter
                            // than two characters throws and ends the scan through the catch. The
                            // last matching line wins.
                            string type = line.Substring(0, 2); //4125,MV;3320,ME .Afetr Slice , POSType =MV/ME
                            if (type.Equals(POSType))
                            {
                                posModel = line.Substring(3);
                            }
                        }
                        // Written whenever the file exists, even when no line matched, in which
                        // case the device model becomes an empty string.
                        SingletonBase<POSDevice.POSDevice>.Instance.POSModel = posModel;
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return posModel;
        }


        /// <summary>
        /// Parses Version File to obtain Software Version.
        /// </summary>
        /// <returns>Output software Version</returns>
        internal static String RetrieveSoftwareVersion(string path)
        {
            String VersionCtxt = ReadFileContent(Path.Combine(path, LibraryConstants.SOFTWARE_VER_FILE));
            String SoftVers = "";
            if (!String.IsNullOrEmpty(VersionCtxt))
            {
                try
                {
                    // The version is the text between the SOFTWARE marker and the ICD marker. For
                    // example, with the marker at index 10 and ICD at 30, the 20 characters from
                    // index 10 are taken, the marker is removed and the rest trimmed. If either
                    // marker is missing, IndexOf returns -1, Substring throws, and an empty string
                    // is returned.
                    int startIndex = VersionCtxt.IndexOf(LibraryConstants.SOFTWARE);
                    int count = VersionCtxt.IndexOf(LibraryConstants.ICD) - startIndex;
                    String subStr = VersionCtxt.Substring(startIndex, count);
                    SoftVers = subStr.Remove(0, LibraryConstants.SOFTWARE.Length).Trim();
                    Console.WriteLine("Current Software Version:" + SoftVers);
                }
                catch (Exception)
                {
                    Console.WriteLine("Failed to obtain Upgrade Identifier");
                }
            }
            else
            {
                Console.WriteLine("Failed to obtain Upgrade Identifier");
            }
            return SoftVers;
        }

        /// <summary>
        /// Parses version file and gets the product type
        /// </summary>
        internal static String GetProductType(string path)
        {
            String ProdType = "";
            try
            {
                // Unlike RetrieveSoftwareVersion, there is no empty check here: a missing file
                // yields null, IndexOf throws, and the catch returns an empty string.
                String VersionCtxt = ReadFileContent(Path.Combine(path, LibraryConstants.SOFTWARE_VER_FILE));
                // Same slicing as the software version, but between the PRODUCT and VERSION
                // markers.
                int startIndex = VersionCtxt.IndexOf(LibraryConstants.PRODUCT);
                int count = VersionCtxt.IndexOf(LibraryConstants.VERSION) - startIndex;
                String subStr = VersionCtxt.Substring(startIndex, count);
                ProdType = subStr.Remove(0, LibraryConstants.PRODUCT.Length).Trim();
            }
            catch (Exception)
            {
                Console.WriteLine("Failed to obtain Product type");
            }

            return ProdType;
        }

        /// <summary>
        /// Checks If Lifetime Warranty Exists.
        /// </summary>
        internal static bool CheckIfLifetimeWarrantyExists(string path)
        {
            String LifeTimeCtxt = ReadFileContent(Path.Combine(path, LibraryConstants.LIFETIME_WARRANTY_FILE));
            bool bLifeExists = false;
            // Whitespace around the content is ignored, but the comparison is otherwise exact and
            // case-sensitive.
            if (!String.IsNullOrEmpty(LifeTimeCtxt) && LifeTimeCtxt.Trim().Equals(LibraryConstants.LIFE_TIME_WARRANTY))
            {
                Console.WriteLine("Life time warranty : Activated");
                bLifeExists = true;
            }
            else
            {
                Console.WriteLine("Life time warranty : N/A");
            }
            return bLifeExists;
        }

        /// <summary>
        /// Gets the firmware version from Obnofen_Software_Release.apf file
        /// </summary>
        /// <param name="path">Input path</param>
        /// <returns>Firmware version</returns>
        public static string RetrieveFirmwareVersion(string path)
        {
            string firmwareVersion = string.Empty;
            try
            {
                if(File.Exists(path))
                {
                    using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                    {
                        // Only the first line is read. An empty file makes line null, the next
                        // call throws, and an empty version is returned.
                        string line = sr.ReadLine();
                        // Keeps the text before the first dot, drops the two leading type
                        // characters, and puts a dot after the next two. For example, "AB1234.5"
                        // becomes "AB1234", then "1234", then "12.34". A line with no dot, or with
                        // fewer than four characters after the type, throws and returns empty.
                        line = line.Substring(0, line.IndexOf("."));
                        firmwareVersion = line.Substring(2).Insert(2, "."); //3320.17.1.xx
                        // Written only when parsing succeeds; on failure the singleton keeps its
                        // earlier value.
                        SingletonBase<POSDevice.POSDevice>.Instance.newSoftwareVersion = firmwareVersion;
                    }
                }
               
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return firmwareVersion;
        }


        /// <summary>
        /// Gets the product type from Obnofen_Software_Release.apf file
        /// </summary>
        /// <param name="path">Input path</param>
        /// <returns>Product type</returns>
        public static string GetPOSType(string path)
        {
            string productType = string.Empty;
            try
            {
                if (File.Exists(path))
                {
                    using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                    {
                        // With the same example line, "AB1234.5" gives the type "AB", so type and
                        // firmware version always come from the same first line.
                        string line = sr.ReadLine();
                        line = line.Substring(0, line.IndexOf("."));
                        // Uses the same first-line cut as RetrieveFirmwareVersion. The type is the
                        // first two characters of the first line.
                        productType = line.Substring(0, 2); //ME or MV or ER           
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return productType;
        }

        /// <summary>
        /// Returns the whole file as text, but an empty string rather than null when the file is
        /// missing or cannot be read, unlike ReadFileContent.
        /// </summary>
        public static string RetrieveLicenseInfo(string path)
        {
            string licenseContent = string.Empty;
            try
            {
                if (File.Exists(path))
                {
                    using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                    {
                        licenseContent = sr.ReadToEnd();
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return licenseContent;
        }

        /// <summary>
        /// Maps letters case-insensitively to 0–25 and digits to 26–35, so 'c' gives 2 and '7'
        /// gives 33. Any other character gives -1.
        /// </summary>
        internal static int ToBase36(char data)
        {
            data = char.ToUpper(data);

            if ('0' <= data && data <= '9')
                return data + 26 - '0';

            if ('A' <= data && data <= 'Z')
                return data - 'A';

            return -1;
        }

        /// <summary>
        /// The serial must parse as a UInt32 after trimming. Text that is not a number, or too
        /// large such as "4294967296", throws, is logged, and returns false.
        /// </summary>
        public static bool isAuthCodeValid(string model,string serialnum, string swRelease, string authCode)
        {
            bool retVal = false;
            try
            {
                RegData reg1 = new RegData();
                reg1.PutProduct(model);
                reg1.PutSerialNumber(Convert.ToUInt32(serialnum.Trim()));
                reg1.PutFirmwareVersion(swRelease.Trim());
                reg1.PutActivationPeriod(1399);

                // Decode data that came from the POS and was entered by a user
                // Both records must produce the same registration code. The expected one is built
                // from the device data, and the received one is decoded from the user's code.
                UInt64 qwData = Security.Decode(authCode);

                // Parse the POS data
                RegData reg2 = new RegData(ref qwData);

                // Model is not included in an update request.
                // Store a zero, so that the codes don't mismatch on the model.
                reg2.PutModel(0);

                // Verify that the activation codes match
                if (reg1.GetRegCode() == reg2.GetRegCode())
                {
                    retVal = true;
                }
            }
            catch(Exception exc)
            {
                // Only the exception message is logged, through the Logger singleton rather than
                // the console, and the method returns false.
                SingletonBase<Logger>.Instance.LogStringInfo(exc.Message);
            }
            return retVal;
        }


        /// <summary>
        /// Does nothing when the file is absent; errors from the delete itself reach the caller.
        /// </summary>
        public static void DeleteFile(string path)
        {
            
            if(File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Any exception from opening the file or detecting the archive format reaches the caller,
        /// and the stream is closed by the using block.
        /// </summary>
        internal static List<string> ListArchiveEntries(string path)
        {
            List<string> fileList;
            using (Stream stream = File.OpenRead(path))
            {
                fileList = new List<string>();
                // ReaderFactory detects the archive format from the stream and reads the entries
                // forward-only. Passing null uses default reader options.
                var reader = ReaderFactory.Open(stream, null);
                while (reader.MoveToNextEntry())
                {
                    // Directory entries are skipped, so the list holds only file keys, which are
                    // paths inside the archive.
                    if (!reader.Entry.IsDirectory)
                    {
                        fileList.Add(reader.Entry.Key);
                    }
                }
            }
            return fileList;
        }
     
        /// <summary>
        /// Gets obnofen contact details
        /// </summary>
        /// <param name="POSType">POS type</param>
        /// <returns>Contact details</returns>
        public static string GetContactInfo(string POSType)
        {
            string contactInfo = string.Empty;

            try
            {

                String filename = Path.Combine(applicationDirectory, "Resources", LibraryConstants.LOADER_INI_FILE);
                if (File.Exists(filename))
                {
                    using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                    using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                    {
                        string startString;
                        // Types containing the MV or HD constants read the second contact section
                        // of the ini file; every other type reads the first.
                        if (POSType.Contains(LibraryConstants.POSTYPE_MV) || POSType.Contains(LibraryConstants.POSTYPE_HD))
                        {
                            startString = LibraryConstants.OBNOFEN_CONTACT2_START;
                        }
                        else
                        {
                            startString = LibraryConstants.OBNOFEN_CONTACT1_START;
                        }
                        string line;

                        bool startToStore = false;

                        // Lines after the start marker are collected until a line containing
                        // WEB_STRING or the end of the file. If the marker is never found, the
                        // result is an empty string. A null POSType throws above and is caught,
                        // also giving an empty string.
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line.Contains(startString))
                            {
                                startToStore = true;
                            }
                            else
                            {
                                if (startToStore)
                                {
                                    if (line.Contains(LibraryConstants.WEB_STRING))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        // Keeps the text after the first '=', so "Phone=123" adds
                                        // "123". A line with no '=' gives IndexOf -1, and adding 1
                                        // makes it 0, so the whole line is kept. Each kept line
                                        // ends with a newline.
                                        contactInfo = contactInfo + line.Substring(line.IndexOf("=") + 1) + System.Environment.NewLine;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return contactInfo;
        }
    }
}

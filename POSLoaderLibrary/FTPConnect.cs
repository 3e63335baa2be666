using System;
using System.IO;
using FluentFTP;
using POSLoaderLibrary.LibraryUtils;
using POSLoaderLibrary.POSDevice.Header;

namespace POSLoaderLibrary
{
    /// <summary>
    /// FTP work with one terminal. The path is the local folder for copies of the terminal's files,
    /// or, for UploadFirmwareFile, the package to send. Results are stored on the POSDevice
    /// singleton.
    /// </summary>
    public class FTPConnect
    {
        private readonly string path;
        private readonly string ipAddress;

        public FTPConnect(string path, string ipAddress)
        {
            this.path = path;
            this.ipAddress = ipAddress;
        }

        private static POSDevice.POSDevice Device
        {
            get { return SingletonBase<POSDevice.POSDevice>.Instance; }
        }

        /// <summary>
        /// Fetches the serial, version and, if the terminal has it, lifetime-warranty files into the
        /// folder; true on success, and the terminal's address is recorded.
        /// </summary>
        public bool DownloadPOSFiles()
        {
            try
            {
                using (FtpClient client = Connect())
                {
                    Download(client, path, LibraryConstants.SERIAL_NUM_FILE);
                    Download(client, path, LibraryConstants.SOFTWARE_VER_FILE);
                    // A copy left by an earlier terminal must not count for this one.
                    Utils.DeleteFile(Path.Combine(path, LibraryConstants.LIFETIME_WARRANTY_FILE));
                    if (client.FileExists(LibraryConstants.LIFETIME_WARRANTY_FILE))
                        Download(client, path, LibraryConstants.LIFETIME_WARRANTY_FILE);
                }
                Device.IPAddress = ipAddress;
                return true;
            }
            catch (Exception exc)
            {
                Logger.Instance.LogStringInfo("Download from " + ipAddress + " failed: " + exc.Message);
                return false;
            }
        }

        public string GetSerialNumber()
        {
            Device.SerialNum = Utils.RetrieveSerialNum(path);
            return Device.SerialNum;
        }

        public string GetOldSoftwareInfo()
        {
            Device.oldSoftwareVersion = Utils.RetrieveSoftwareVersion(path);
            return Device.oldSoftwareVersion;
        }

        public bool IsLifetimeWarrantyAvailable()
        {
            Device.IsLifetimeWarrantyAvailable = Utils.CheckIfLifetimeWarrantyExists(path);
            return Device.IsLifetimeWarrantyAvailable;
        }

        /// <summary>
        /// Sends the package to the terminal, after checking that it is for the terminal's product
        /// type. Returns an ErrorCode value.
        /// </summary>
        public int UploadFirmwareFile()
        {
            try
            {
                using (FtpClient client = Connect())
                {
                    Directory.CreateDirectory(LibraryConstants.WORKING_FOLDER);
                    Download(client, LibraryConstants.WORKING_FOLDER, LibraryConstants.SOFTWARE_VER_FILE);
                    if (Utils.GetProductType(LibraryConstants.WORKING_FOLDER) != Utils.GetPOSType(path))
                        return (int)ErrorCode.WRONG_FIRMWARE;
                    if (client.UploadFile(path, Path.GetFileName(path)) != FtpStatus.Success)
                        return (int)ErrorCode.UPLOAD_FAILED;
                }
                return (int)ErrorCode.success;
            }
            catch (Exception exc)
            {
                Logger.Instance.LogStringInfo("Upload to " + ipAddress + " failed: " + exc.Message);
                return (int)ErrorCode.UPLOAD_FAILED;
            }
        }

        /// <summary>
        /// Fetches the version file again into the folder and reads the installed version; empty
        /// when the terminal does not answer.
        /// </summary>
        public string GetCurrentSoftwareVersion()
        {
            try
            {
                using (FtpClient client = Connect())
                {
                    Download(client, path, LibraryConstants.SOFTWARE_VER_FILE);
                }
            }
            catch (Exception exc)
            {
                Logger.Instance.LogStringInfo("Version from " + ipAddress + " failed: " + exc.Message);
            }
            Device.CurrentSoftwareVersion = Utils.RetrieveSoftwareVersion(path);
            return Device.CurrentSoftwareVersion;
        }

        private FtpClient Connect()
        {
            FtpClient client = new FtpClient(ipAddress, LibraryConstants.FTP_USER, LibraryConstants.FTP_PASSWORD, LibraryConstants.FTP_PORT);
            client.Connect();
            return client;
        }

        /// <summary>
        /// Replaces the local copy of a file at the root of the terminal's server.
        /// </summary>
        private static void Download(FtpClient client, string folder, string file)
        {
            string localPath = Path.Combine(folder, file);
            Utils.DeleteFile(localPath);
            if (client.DownloadFile(localPath, file) != FtpStatus.Success)
                throw new IOException("Could not download " + file);
        }
    }
}

/*
 * Fills the license text, firmware version and model strings for the license page. The constructor
 * reads Resources/license.txt next to the executable. It then reads the first .aac package in that
 * folder for the POS type and firmware version, and maps that POS type to a model name. Each
 * setter raises a change notification so bound controls refresh.
 */
using POSLoaderLibrary.LibraryUtils;
using POSLoaderWindows.Properties;
using System;
using System.IO;
using System.Reflection;

namespace POSLoaderWindows.ViewModels
{
    public class EULAWindowViewModel : ViewModelBase
    {
        private string _LV_Version;
        public string LV_Version
        {
            get
            {
                return _LV_Version;
            }
            set
            {
                _LV_Version = value;
                NotifyPropertyChanged("LV_Version");
            }
        }
        private string _Model;
        public string Model
        {
            get
            {
                return _Model;
            }
            set
            {
                _Model = value;
                NotifyPropertyChanged("Model");
            }
        }
        private string _LicenseText;
        public string LicenseText
        {
            get
            {
                return _LicenseText;
            }
            set
            {
                _LicenseText = value;
                NotifyPropertyChanged("LicenseText");
            }
        }
        /// <summary>
        /// Folder of the entry executable; the license path and the .aac search are both taken
        /// relative to it.
        /// </summary>
        private string applicationDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        private string POSType;

        /// <summary>
        /// ReadModel must run after ReadVersion because it uses the POSType field that ReadVersion
        /// sets; in the other order GetPOSModel would receive null.
        /// </summary>
        public EULAWindowViewModel()
        {
            ReadLicenseInfo();
            ReadVersion();
            ReadModel();
        }

        private void ReadLicenseInfo()
        {
            var filePath = Path.Combine(applicationDirectory, "Resources", "license.txt");
            LicenseText = POSLoaderLibrary.LibraryUtils.Utils.RetrieveLicenseInfo(filePath);
        }
        private void ReadVersion()
        {
            // Directory.GetFiles returns full paths, so Path.Combine keeps the rooted second
            // argument as it is; when several .aac files exist only the first listed is read.
            var dataFiles = Directory.GetFiles(applicationDirectory, "*.aac");
            var fullPath = Path.Combine(applicationDirectory, dataFiles[0]);

            POSType = POSLoaderLibrary.LibraryUtils.Utils.GetPOSType(fullPath);

            var version = POSLoaderLibrary.LibraryUtils.Utils.RetrieveFirmwareVersion(fullPath);

            // The localized label and the version are joined by one space; for a label L and
            // version 2.1 the result is "L 2.1".
            LV_Version = Properties.Resources.Firmware_Version + " " + version;
        }

        private void ReadModel()
        {
            // Slashes in the model name become spaces, so A/B is shown as A B.
            Model = POSLoaderLibrary.LibraryUtils.Utils.GetPOSModel(POSType).Replace('/', ' ');
        }
    }
}

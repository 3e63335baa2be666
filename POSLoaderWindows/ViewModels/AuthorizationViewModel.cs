namespace POSLoaderWindows.ViewModels
{
    using POSLoaderLibrary.LibraryUtils;
    using POSLoaderLibrary.POSDevice;

    /// <summary>
    /// Backs the authorization page: shows the terminal read on the Select POS page and takes the
    /// authorization code.
    /// </summary>
    public class AuthorizationViewModel : ViewModelBase
    {
        public string SerialNumber { get; private set; }
        public string SoftwareVersion { get; private set; }

        private string _AuthCode;
        public string AuthCode
        {
            get
            {
                return _AuthCode;
            }
            set
            {
                _AuthCode = value;
                NotifyPropertyChanged("AuthCode");
            }
        }

        public AuthorizationViewModel()
        {
            SerialNumber = SingletonBase<POSDevice>.Instance.SerialNum;
            SoftwareVersion = SingletonBase<POSDevice>.Instance.oldSoftwareVersion;
        }

        /// <summary>
        /// A terminal with lifetime warranty is upgraded without a code.
        /// </summary>
        public bool IsAuthCodeValidationRequired()
        {
            return !SingletonBase<POSDevice>.Instance.IsLifetimeWarrantyAvailable;
        }

        public bool ValidateAuthCode()
        {
            POSDevice device = SingletonBase<POSDevice>.Instance;
            return POSLoaderLibrary.LibraryUtils.Utils.isAuthCodeValid(device.POSModel, device.SerialNum, device.newSoftwareVersion, AuthCode ?? "");
        }
    }
}

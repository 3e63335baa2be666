namespace POSLoaderWindows.ViewModels
{
    using System.Windows.Input;
    using POSLoaderLibrary.POSDevice;
    using POSLoaderWindows.Utils;
    using System.Windows;

    /// <summary>
    /// Class to hold the contents of the version installed userControls
    /// </summary>
    public class VersionInstalledViewModel : ViewModelBase
    {
        /// <summary>
        /// _PrevVersion stores the previous version installed on the Device
        /// </summary>
        private string _PrevVersion;
        /// <summary>
        /// _NewVersion stores the version installed now on the Device
        /// </summary>
        private string _NewVersion;
        /// <summary>
        /// PrevVersion will fetch the value stored in _PrevVersion
        /// </summary>
        public string PrevVersion
        {
            get
            {
                return _PrevVersion;
            }
            // Notifies on every set, even when the value is the same.
            set
            {
                _PrevVersion = value;
                NotifyPropertyChanged("PrevVersion");
            }
        }
        /// <summary>
        /// NewVersion will fetch the value stored in _NewVersion
        /// </summary>
        public string NewVersion
        {
            get
            {
                return _NewVersion;
            }
            set
            {
                _NewVersion = value;
                NotifyPropertyChanged("NewVersion");
            }
        }

        public ICommand VersionExitCommand { get; private set; }

        #region Constructor
        /// <summary>
        /// Shared by the success and unchanged views. Both values are read once here, so later
        /// singleton changes don't show. NewVersion comes from newSoftwareVersion, not the
        /// CurrentSoftwareVersion that UnpackingViewModel compares.
        /// </summary>
        public VersionInstalledViewModel()
        {
            //Assigning the VersionExitCommand to the VersionExit() function 
            VersionExitCommand = new RelayCommand(VersionExit);
            //Update the Previous version
            PrevVersion = POSLoaderLibrary.LibraryUtils.SingletonBase<POSDevice>.Instance.oldSoftwareVersion;
            //Update the new version after Installation 
            NewVersion = POSLoaderLibrary.LibraryUtils.SingletonBase<POSDevice>.Instance.newSoftwareVersion;
        }
        #endregion Constructor

        #region Command Functions
        /// <summary>
        /// Exits the application
        /// </summary>
        private void VersionExit()
        {
            // Shuts down without asking, unlike the unpacking exit.
            Application.Current.Shutdown();
        }
        #endregion Command Functions

    }
}

/*
 * Gives the welcome screen a product version string taken from the running assembly's file version
 * resource, logging each step. The constructor fills ProductVersion once, and the setter raises a
 * change notification so a bound view shows the value.
 */
namespace POSLoaderWindows.ViewModels
{
    using POSLoaderLibrary;
    using System.Reflection;
    using System.Diagnostics;

    /// <summary>
    /// Class to hold the contents of Welcome Window view
    /// </summary>
    public class WelcomeWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// _ProductVersion stores the product version of the installed software
        /// </summary>
        private string _ProductVersion;
        public string ProductVersion
        {
            get
            {
                return _ProductVersion;
            }
            set
            {
                _ProductVersion = value;
                // Raises the notification on every set, even when the new value equals the old
                // one.
                NotifyPropertyChanged("ProductVersion");
            }
        }
        #region Constructor
        /// <summary>
        /// Constructor for the Welcome view model
        /// </summary>
        public WelcomeWindowViewModel()
        {
            Logger.Instance.LogStringInfo("Welcome window view model constructor");
            ProductVersion = GetProductVersionNumber();
        }
        #endregion Constructor
        public string GetProductVersionNumber()
        {
            Logger.Instance.LogStringInfo("get product version number");
            Assembly assem = Assembly.GetExecutingAssembly();
            Logger.Instance.LogStringInfo("file name" + assem.Location);
            FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(assem.Location);
            string productVersion = fileInfo.ProductMajorPart + "." + fileInfo.ProductMinorPart;
            Logger.Instance.LogStringInfo("ProductVersion" + productVersion);
            return productVersion;
        }
    }
}

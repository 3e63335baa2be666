namespace POSLoaderWindows.Views
{
    using POSLoaderWindows.ViewModels;

    /// <summary>
    /// Class to handle logic for VersionUnchanged user control
    /// </summary>
    public partial class VersionUnchanged
    {
        public VersionUnchanged()
        {
            InitializeComponent();
            // Same view model as Versionsuccess; it reads the same version pair.
            this.DataContext = new VersionInstalledViewModel();
        }
    }
}

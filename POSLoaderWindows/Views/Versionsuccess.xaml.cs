namespace POSLoaderWindows.Views
{
    using POSLoaderWindows.ViewModels;

    /// <summary>
    /// Class to handle logic for Versionsuccess user control
    /// </summary>
    public partial class Versionsuccess
    {
        public Versionsuccess()
        {
            InitializeComponent();
            // Version values are read when the control is constructed.
            this.DataContext = new VersionInstalledViewModel();
        }
    }
}

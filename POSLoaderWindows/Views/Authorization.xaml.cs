namespace POSLoaderWindows.Views
{
    using POSLoaderWindows.ViewModels;

    /// <summary>
    /// To handle logic for Authorization user control
    /// </summary>
    public partial class Authorization
    {
        public Authorization()
        {
            InitializeComponent();
            // Each control instance gets its own AuthorizationViewModel.
            this.DataContext = new AuthorizationViewModel();
        }
    }
}

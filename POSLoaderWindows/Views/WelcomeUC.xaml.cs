namespace POSLoaderWindows.Views
{
    using POSLoaderWindows.ViewModels;

    /// <summary>
    /// Class to handle logic for Welcome user control
    /// </summary>
    public partial class WelcomeUC
    {
        /// <summary>
        /// Constructor for the Welcome user control
        /// </summary>
        public WelcomeUC()
        {
            InitializeComponent();
            // The product version is read when this control is constructed.
            this.DataContext = new WelcomeWindowViewModel();
        }
    }
}

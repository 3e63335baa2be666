namespace POSLoaderWindows.Views
{
    using POSLoaderWindows.ViewModels;
    using System.Windows.Controls;

    /// <summary>
    /// Class to handle logic for Unpacking user control
    /// </summary>
    public partial class Unpacking : UserControl
    {
        /// <summary>
        /// Constructor for the Unpacking user control
        /// </summary>
        public Unpacking()
        {
            InitializeComponent();
            // View 1 starts the 30-second polling timer, so constructing this control begins
            // watching the device.
            this.DataContext = new UnpackingViewModel(1);
        }
    }
}

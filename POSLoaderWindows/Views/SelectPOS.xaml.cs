namespace POSLoaderWindows.Views
{
    using POSLoaderWindows.ViewModels;
    using System.Windows.Controls;

    /// <summary>
    /// Class to handle logic for SelectPOS user control
    /// </summary>
    public partial class SelectPOS : UserControl
    {
        #region Constructor
        public SelectPOS()
        {
            InitializeComponent();
            // Each SelectPOS control creates its own view model, always for Windows.
            this.DataContext = new SelectPOSViewModel((int)POSLoaderLibrary.Environment.Windows);
        }
        #endregion Constructor

    }
}

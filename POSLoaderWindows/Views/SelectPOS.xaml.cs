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
            // Each SelectPOS control creates its own view model, always with argument 1.
            SelectPOSViewModel selectposviewmodel = new SelectPOSViewModel(1);
            this.DataContext = selectposviewmodel;
        }
        #endregion Constructor

    }
}

/*
 * Each EULAWindow control builds its own EULAWindowViewModel after InitializeComponent and uses it
 * as its data context.
 */
namespace POSLoaderWindows.Views
{
    using POSLoaderWindows.ViewModels;
    using System.Windows.Controls;

    public partial class EULAWindow : UserControl
    {
        #region Constructor
        public EULAWindow()
        {
            this.InitializeComponent();
            this.DataContext = new EULAWindowViewModel();
        }

        #endregion Constructor
    }
}

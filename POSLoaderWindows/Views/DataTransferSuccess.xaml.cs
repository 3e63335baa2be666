/*
 * Shows the data transfer success control, bound to the application-wide App.MainVM instance
 * rather than to a view model of its own.
 */
namespace POSLoaderWindows.Views
{
    using System.Windows.Controls;
    using POSLoaderWindows.ViewModels;

    /// <summary>
    /// Interaction logic for DataTransferSuccess.xaml
    /// </summary>
    public partial class DataTransferSuccess : UserControl
    {
        public DataTransferSuccess()
        {
            InitializeComponent();
            this.DataContext = App.MainVM;
        }
    }
}

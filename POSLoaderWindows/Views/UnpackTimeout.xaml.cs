/*
 * Binds the timeout control to UnpackingViewModel(2), which wires only the shutdown exit command
 * and starts no timer.
 */
namespace POSLoaderWindows.Views
{
    using POSLoaderWindows.ViewModels;

    /// <summary>
    /// Interaction logic for UnpackTimeout.xaml
    /// </summary>
    public partial class UnpackTimeout
    {
        public UnpackTimeout()
        {
            InitializeComponent();
            this.DataContext = new UnpackingViewModel(2);
        }
    }
}

/*
 * Shows a modal dialog, centred over the application's main window and owned by it, that displays
 * a title and a message through a small bindable view model. Display builds a new
 * ProgressBarViewModel on each call, binds it, then blocks in ShowDialog until the window closes.
 */
namespace POSLoaderWindows.Views.ProgressBarDialog
{
    using POSLoaderLibrary.LibraryUtils;
    using POSLoaderWindows.ViewModels;
    using System.Windows;

    /// <summary>
    /// Interaction logic for ProgressBar.xaml
    /// </summary>
    public partial class ProgressBar : Window
    {

        private ProgressBarViewModel progressBarVM;

        public ProgressBar()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // CenterOwner places the dialog relative to this Owner, so the owner must be set
            // before ShowDialog runs.
            this.Owner = Application.Current.MainWindow;
            this.Width = 400;
            this.Height = 250;
        }

        public void Display(string title, string message)
        {
            progressBarVM = new ProgressBarViewModel(title, message);
            this.DataContext = progressBarVM;
            // ShowDialog throws on a window that has already been closed, so each ProgressBar
            // instance can be displayed only once.
            ShowDialog();
        }
    }

    public class ProgressBarViewModel : ViewModelBase
    {
        string _progressBarTitle;
        string _progressBarMessage;
        public string ProgressBarTitle
        {
            get { return _progressBarTitle; }
            set
            {
                _progressBarTitle = value;
                NotifyPropertyChanged("ProgressBarTitle");
            }
        }
        public string ProgressBarMessage
        {
            get { return _progressBarMessage; }
            set
            {
                _progressBarMessage = value;
                NotifyPropertyChanged("ProgressBarMessage");
            }
        }

        public ProgressBarViewModel(string title, string message)
        {
            ProgressBarTitle = title;
            ProgressBarMessage = message;
        }
    }
}

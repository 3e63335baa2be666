namespace POSLoaderWindows.Views
{
    using POSLoaderLibrary;
    using POSLoaderLibrary.LibraryUtils;
    using POSLoaderWindows.ViewModels;
    using System.Windows;

    /// <summary>
    /// Class which handles the logic of the Intial window
    /// </summary>
    public partial class MainWindow
    {
        #region Constructor
        public MainWindow()
        {
            Logger.Instance.LogStringInfo("Welcome window entered");
            this.InitializeComponent();
            Logger.Instance.LogStringInfo("component initialized");
            // Shares App.MainVM with DataTransferSuccess, so both bind to the same state.
            this.DataContext = App.MainVM;
            Logger.Instance.LogStringInfo("context set");
            Activate();
            // Subscribes after Loaded. If the view model implements ICloseable, its RequestClose
            // closes this window.
            this.Loaded += (s, e) =>
            {
                if (DataContext is ICloseable)
                {
                    (DataContext as ICloseable).RequestClose += (_, __) => Close();
                }
            };

            // Logged when the constructor returns, before the window is actually shown.
            Logger.Instance.LogStringInfo("Welcome window exited");

        }

        #endregion Constructor
        /// <summary>
        /// Event called when window is closed
        /// </summary>
        /// <param name="sender">Reference to an object</param>
        /// <param name="e">Event arguments of the event caller</param>
        private void Window_Closed(object sender, System.EventArgs e)
        {

            //Exits the application
            Application.Current.Shutdown();
        }

    }
}

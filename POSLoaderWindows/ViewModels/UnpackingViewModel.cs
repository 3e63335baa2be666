namespace POSLoaderWindows.ViewModels
{
    using System;
    using POSLoaderWindows.Utils;
    using System.Windows.Input;
    using System.Windows;
    using POSLoaderWindows.Properties;
    using POSLoaderLibrary;
    using System.IO;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Net;
    using System.Threading;
    using POSLoaderLibrary.POSDevice;
    using POSLoaderLibrary.LibraryUtils;
    using System.Timers;

    /// <summary>
    /// Class to hold the contents of Unpacking userControl
    /// </summary>
    public class UnpackingViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so every UnpackingViewModel shares one timer, and creating another instance with
        /// view 1 replaces the one held here.
        /// </summary>
        private static System.Timers.Timer ProgressBarTimer;
        private int timerCount;
        private bool POSSwitchedOff;
        /// <summary>
        /// _currentProgress stores the integer value of the progress bar
        /// </summary>
        private int _currentProgress;
        public int CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            private set
            {
                if (_currentProgress != value)
                {
                    _currentProgress = value;
                    // Raises the change only when the value differs, so repeating the same value
                    // does not refresh the binding.
                    NotifyPropertyChanged("CurrentProgress");
                }
            }
        }
        /// <summary>
        /// Command to exit the application
        /// </summary>
        public ICommand UnpackingExitCommand { get; private set; }
        /// <summary>
        /// Command to exit the application
        /// </summary>
        public ICommand UnpackingTimeoutExitCommand { get; private set; }

        #region Constructor
        /// <summary>
        /// View 1 is the unpacking screen: it starts polling and sets only UnpackingExitCommand.
        /// Any other value is the timeout screen: no timer, only UnpackingTimeoutExitCommand. The
        /// command that isn't set stays null.
        /// </summary>
        public UnpackingViewModel(int view)
        {
            if(view == 1)
            { 
                //Assigning the UnpackingExitCommand to the ExecuteUnpackingExitCommand() function 
                UnpackingExitCommand = new RelayCommand(ExecuteUnpackingExitCommand);
                //initialize timer with 30 sec
                ProgressBarTimer = new System.Timers.Timer();
                // 30000 ms between ticks. With the limit of 10 below, the final decision comes on
                // the eleventh tick, about 5.5 minutes after start.
                ProgressBarTimer.Interval = 30000;

                // Hook up the Elapsed event for the timer. 
                ProgressBarTimer.Elapsed += OnTimedEvent;
                ProgressBarTimer.AutoReset = true;
                ProgressBarTimer.Enabled = true;
                //increments the progress bar to 20
                CurrentProgress += 20;
            }
            else
            {
                UnpackingTimeoutExitCommand = new RelayCommand(ExecuteUnpackingTimeoutExitCommand);
            }
        }

        #endregion Constructor

        /// <summary>
        /// Closes straight away with no confirmation, unlike ExecuteUnpackingExitCommand.
        /// </summary>
        private void ExecuteUnpackingTimeoutExitCommand()
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// The timer keeps ticking while this confirmation is open, so the screen can change behind
        /// it.
        /// </summary>
        private void ExecuteUnpackingExitCommand()
        {
            MessageBoxResult result = MessageBoxWrapper.Show(Resources.Exit_msg, Resources.Exit_title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                Application.Current.Shutdown();
            }
        }
        /// <summary>
        /// Function to be executed every 30 sec by the timer, 
        /// which advances the progress and checks whether the device has switched off and come back
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimedEvent(Object sender, ElapsedEventArgs e)
        {
            POSConnection pc = new POSConnection();
            Logger.Instance.LogStringInfo("timer count" + timerCount);
            // Progress starts at 20 and gains 20 on each of ten ticks, reaching 220 before this
            // branch. Success needs the device to have been unreachable at some point and to
            // answer now; anything else shows the timeout view.
            if (timerCount == 10)
            {
                ProgressBarTimer.Enabled = false;
                ProgressBarTimer.Dispose();
                ProgressBarTimer = null;
                Logger.Instance.LogStringInfo("ProgressBarTimer disposed");
                if (!POSSwitchedOff || !pc.IsIpAddressAlive(SingletonBase<POSDevice>.Instance.IPAddress))
                {
                    App.MainVM.SetUnpackTimeoutView();
                    Logger.Instance.LogStringInfo("POSSwitchedOff" + POSSwitchedOff);
                    // This logs a second, separate probe, which may not match the result used in
                    // the condition above.
                    Logger.Instance.LogStringInfo("IsIpAddressAlive(IPAddress)" + pc.IsIpAddressAlive(SingletonBase<POSDevice>.Instance.IPAddress));
                }
                else
                {
                    NavigateToNextPage();
                }
            }
            else
            {
                timerCount++;
                CurrentProgress += 20;
                Logger.Instance.LogStringInfo("current progress incremented");
                bool isAlive = pc.IsIpAddressAlive(SingletonBase<POSDevice>.Instance.IPAddress);
                Logger.Instance.LogStringInfo("isAlive" + isAlive);
                // Latches: once set it is never cleared, so one failed probe counts as a
                // switch-off.
                if (!isAlive)
                {
                    POSSwitchedOff = true;
                }
                Logger.Instance.LogStringInfo("POSSwitchedOff" + POSSwitchedOff);
                // Only on the second tick (about 60 s), and only if the device has answered every
                // probe so far. Elapsed runs on a thread-pool thread, and AutoReset is true, so
                // later ticks still fire while this box is open; they alone act on the switch-off,
                // because this tick's isAlive is stale once the box closes.
                if (timerCount == 2 && !POSSwitchedOff)
                {
                    Logger.Instance.LogStringInfo("timerCount == 2");
                    MessageBoxWrapper.Show(Resources.POSShutdown_alert, Resources.POSShutdown_alert_title, MessageBoxButton.OK, MessageBoxImage.Question);
                }
                else if (POSSwitchedOff)
                {
                    // Off earlier and reachable again means the restart finished. The timer is
                    // stopped before navigating, so no further tick of this instance starts a
                    // second navigation.
                    if (isAlive)
                    {
                        ProgressBarTimer.Enabled = false;
                        ProgressBarTimer.Dispose();
                        ProgressBarTimer = null;
                        Logger.Instance.LogStringInfo("ProgressBarTimer disposed");
                        NavigateToNextPage();
                    }
                }
            }
        }
        

        //navigate to next page - version success/ version unchanged
        private void NavigateToNextPage()
        {
            // The version data goes under CommonApplicationData\Brimeto. CreateDirectory does
            // nothing if the folder already exists.
            string folderName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string versionTransferLocation = folderName + Path.DirectorySeparatorChar + "Brimeto";
            Directory.CreateDirectory(versionTransferLocation);
            FTPConnect ftpinfo = new FTPConnect(versionTransferLocation, SingletonBase<POSDevice>.Instance.IPAddress);
            // Must run before the comparison below, which reads CurrentSoftwareVersion from the
            // device singleton.
            ftpinfo.GetCurrentSoftwareVersion();
            // String ==, so the comparison is ordinal. Two nulls count as equal and lead to the
            // unchanged view.
            if (SingletonBase<POSDevice>.Instance.oldSoftwareVersion == SingletonBase<POSDevice>.Instance.CurrentSoftwareVersion)
            {
                Logger.Instance.LogStringInfo("old == new");
                App.MainVM.SetVersionUnchangedView();
            }
            else
            {
                App.MainVM.SetVersionSuccessView();
                Logger.Instance.LogStringInfo("SetVersionSuccessView");
            }
                   
        }
    }
}

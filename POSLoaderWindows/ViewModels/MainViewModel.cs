/*
 * Drives the wizard in the main window by swapping CurrentView and Title, from welcome through
 * license, POS selection and authorization to data transfer and the unpack pages. Next and Back
 * receive a string parameter, and comparing it with the page-title resources picks the step to
 * run. Long work such as the FTP connect, the auth-code check and the firmware upload runs on
 * thread-pool tasks while a progress bar is displayed. The public Set methods switch pages through
 * the UI dispatcher, so worker threads can call them. The POSDevice singleton holds the device
 * data shared across steps.
 */
using POSLoaderLibrary;
using POSLoaderLibrary.LibraryUtils;
using POSLoaderLibrary.POSDevice;
using POSLoaderLibrary.POSDevice.Header;
using POSLoaderWindows.Properties;
using POSLoaderWindows.Utils;
using POSLoaderWindows.Views;
using POSLoaderWindows.Views.ProgressBarDialog;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace POSLoaderWindows.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        private string applicationDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        /// <summary>
        /// The wizard opens on the welcome page, and the Title default below matches it.
        /// </summary>
        private object _currentView = new WelcomeUC();
        public object CurrentView
        {
            get { return _currentView; }
            set { _currentView = value; NotifyPropertyChanged("CurrentView"); }
        }

        private string _title = Properties.Resources.Welcome;
        public string Title
        {
            get { return _title; }
            set { _title = value; NotifyPropertyChanged("Title"); }
        }
        private Visibility _backButtonVisibility = Visibility.Collapsed;
        public Visibility BackButtonVisibility
        {
            get { return _backButtonVisibility; }
            set { _backButtonVisibility = value; NotifyPropertyChanged("BackButtonVisibility"); }
        }
        /// <summary>
        /// Starts as Visible, the zero value of the Visibility enum; only the data-transfer, unpack
        /// and version pages collapse it.
        /// </summary>
        private Visibility _buttonVisibility;
        public Visibility ButtonVisibility
        {
            get { return _buttonVisibility; }
            set { _buttonVisibility = value; NotifyPropertyChanged("ButtonVisibility"); }
        }
        /// <summary>
        /// Shared by the connect and upload steps and closed from worker threads through the
        /// dispatcher; it is null until one of those steps first creates it.
        /// </summary>
        ProgressBar progressBar;
        public ICommand NextCommand { get; private set; }
        public ICommand BackCommand { get; private set; }
        public ICommand DataTransferCommand { get; private set; }
       


        public MainViewModel()
        {
            NextCommand = new RelayCommand(ExecuteNextCommand);
            BackCommand = new RelayCommand(ExecuteBackCommand);
            DataTransferCommand = new RelayCommand(ExecuteDataTransferCommand);
        }

        /// <summary>
        /// Same page change as Next from the data-transfer-success page: unpacking view, with the
        /// Back and main buttons both hidden.
        /// </summary>
        private void ExecuteDataTransferCommand()
        {
            CurrentView = new Unpacking();
            Title = Properties.Resources.Unpacking;
            BackButtonVisibility = Visibility.Collapsed;
            ButtonVisibility = Visibility.Collapsed;
        }

        private void ExecuteNextCommand(object obj)
        {
            // A parameter that is null, not a string, or empty matches no branch, so the command
            // does nothing.
            var str = obj as string;
            if (!string.IsNullOrEmpty(str))
            {
                if (str.Equals(Properties.Resources.Welcome))
                {
                    // The device singleton is initialised on each pass through the welcome step,
                    // before the package check that may close the window.
                    SingletonBase<POSDevice>.Instance.InitialiseValues();
                    if (!CheckIfAACFileExists())
                        return;
                    CurrentView = new EULAWindow();
                    Title = Properties.Resources.License;
                }
                else if (str.Equals(Properties.Resources.License))
                {
                    CurrentView = new SelectPOS();
                    Title = Properties.Resources.Select_POS;
                }
                else if (str.Equals(Properties.Resources.Select_POS))
                {
                    // Connecting starts only when an IP address has been entered and no message
                    // box is open. ConnectFTP runs on a worker thread so the progress bar can be
                    // displayed here meanwhile.
                    var selectPOS = (CurrentView as SelectPOS).DataContext as SelectPOSViewModel;
                    if (!string.IsNullOrEmpty(selectPOS.getIPAddress()) && !MessageBoxWrapper.IsOpen)
                    {
                        Task.Run(() => { selectPOS.ConnectFTP(); });
                        progressBar = new ProgressBar();
                        progressBar.Display("Select POS", "Connecting to POS...");
                    }
                }
                else if (str.Equals(Properties.Resources.Authorization))
                {
                    // Fails with a null reference if the current view is not an Authorization page
                    // whose DataContext is an AuthorizationViewModel.
                    var authorization = (CurrentView as Authorization).DataContext as AuthorizationViewModel;
                    try
                    {
                        // The catch below only sees exceptions thrown while starting the task;
                        // one inside the task body is logged and closes the progress bar in the
                        // continuation, leaving the user on the authorization page.
                        Task.Run(() =>
                        {
                            // The code check may be skipped entirely. When it is required and
                            // fails, the bar is closed, an error is shown, and the task returns
                            // with the user still on this page.
                            if (authorization.IsAuthCodeValidationRequired())
                            {
                                var isAuthCodeValid = authorization.ValidateAuthCode();
                                if (!isAuthCodeValid)
                                {
                                    Application.Current.Dispatcher.Invoke(() => { if (progressBar != null) progressBar.Close(); });
                                    MessageBoxWrapper.Show(Properties.Resources.Incorrect_Auth_Code);
                                    return;
                                }
                                SingletonBase<Logger>.Instance.LogStringInfo("isAuthCodeValid" + isAuthCodeValid);
                            }

                            //upload files
                            var dataFiles = Directory.GetFiles(applicationDirectory, "*.aac");
                            // Uses the package found by the welcome-step check; only the first
                            // .aac listed is uploaded to the device's IP address.
                            var fullPath = Path.Combine(applicationDirectory, dataFiles[0]);
                            SingletonBase<Logger>.Instance.LogStringInfo("path" + fullPath);
                            var uploadInstance = new FTPConnect(fullPath, SingletonBase<POSDevice>.Instance.IPAddress);
                            SingletonBase<Logger>.Instance.LogStringInfo("UploadFirmwareFile");
                            var uploadResult = uploadInstance.UploadFirmwareFile();

                            // The bar is closed on the UI thread before the upload result is
                            // examined, so it is gone for all three outcomes.
                            Application.Current.Dispatcher.Invoke(() => { if (progressBar != null) progressBar.Close(); });
                            SingletonBase<Logger>.Instance.LogStringInfo("progressBar closed");
                            if (uploadResult == (int)ErrorCode.WRONG_FIRMWARE)
                            {
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    // Both failure codes end the application from the UI thread;
                                    // only a successful upload reaches SetDataTransferView.
                                    MessageBoxWrapper.Show(Properties.Resources.Upload_WrongFirmwareMessage); Application.Current.Shutdown();
                                });
                            }
                            else if (uploadResult == (int)ErrorCode.UPLOAD_FAILED)
                            {
                                Application.Current.Dispatcher.Invoke(() => { MessageBoxWrapper.Show(Properties.Resources.Failed_to_upgrade); Application.Current.Shutdown(); });
                            }
                            else
                                SetDataTransferView();
                        }).ContinueWith(task =>
                        {
                            // Runs only when the task faulted; task.Exception is an
                            // AggregateException, and the message of its first inner exception is
                            // logged.
                            SingletonBase<Logger>.Instance.LogStringInfo("Exception" + task.Exception.InnerException.Message);
                            CloseProgressBar();
                        }, TaskContinuationOptions.OnlyOnFaulted);
                        // Display is called after the task has been started, showing the
                        // installation message while it runs.
                        progressBar = new ProgressBar();
                        progressBar.Display(Properties.Resources.Loading, Properties.Resources.Installation_Msg);
                    }
                    catch (Exception ex)
                    {
                        SingletonBase<Logger>.Instance.LogStringInfo("Exception" + ex.Message);
                        if (progressBar != null)
                            progressBar.Close();
                    }
                }
                else if (str.Equals(Properties.Resources.DataTransferSuccess_Title))
                {
                    // Repeats the unpacking page change made by ExecuteDataTransferCommand.
                    CurrentView = new Unpacking();
                    Title = Properties.Resources.Unpacking;
                    BackButtonVisibility = Visibility.Collapsed;
                    ButtonVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Back acts only from the authorization page. It clears the device's address, serial
        /// number, both version strings and the warranty flag, then returns to POS selection with
        /// Back hidden.
        /// </summary>
        private void ExecuteBackCommand(object obj)
        {
            var str = obj as string;
            if (!string.IsNullOrEmpty(str) &&
                str.Equals(Properties.Resources.Authorization))
            {
                SingletonBase<POSDevice>.Instance.IPAddress = "";
                SingletonBase<POSDevice>.Instance.SerialNum = "";
                SingletonBase<POSDevice>.Instance.CurrentSoftwareVersion = "";
                SingletonBase<POSDevice>.Instance.oldSoftwareVersion = "";
                SingletonBase<POSDevice>.Instance.IsLifetimeWarrantyAvailable = false;
                CurrentView = new SelectPOS();
                BackButtonVisibility = Visibility.Collapsed;
                Title = Properties.Resources.Select_POS;
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the close on the UI thread and waits for it, so worker tasks can
        /// call this; nothing happens if no bar was ever created.
        /// </summary>
        public void CloseProgressBar()
        {
            Application.Current.Dispatcher.Invoke(() => { if (progressBar != null) progressBar.Close(); });
        }

        /// <summary>
        /// CloseProgressBar is called inside a dispatcher callback; on the UI thread
        /// Dispatcher.Invoke runs its delegate directly, so the nested call completes in order.
        /// Back is made visible so ExecuteBackCommand can return to POS selection.
        /// </summary>
        public void SetAuthorizationView()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                CloseProgressBar();
                CurrentView = new Authorization();
                Title = Properties.Resources.Authorization;
                BackButtonVisibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// Called from the upload task when neither failure code is returned; logs, then shows the
        /// success page with both buttons hidden.
        /// </summary>
        public void SetDataTransferView()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                SingletonBase<Logger>.Instance.LogStringInfo("data transfer success");
                CurrentView = new DataTransferSuccess();
                Title = Properties.Resources.DataTransferSuccess_Title;
                BackButtonVisibility = Visibility.Collapsed;
                ButtonVisibility = Visibility.Collapsed;
            });
        }
        /// <summary>
        /// This and the two methods below show final pages, each hiding both buttons like the
        /// data-transfer page.
        /// </summary>
        public void SetUnpackTimeoutView()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                CurrentView = new UnpackTimeout();
                Title = Properties.Resources.Unpack_timeout_title;
                BackButtonVisibility = Visibility.Collapsed;
                ButtonVisibility = Visibility.Collapsed;
            });
        }

        public void SetVersionSuccessView()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                CurrentView = new Versionsuccess();
                Title = Properties.Resources.Success;
                BackButtonVisibility = Visibility.Collapsed;
                ButtonVisibility = Visibility.Collapsed;
            });
        }
        public void SetVersionUnchangedView()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                CurrentView = new VersionUnchanged();
                Title = Properties.Resources.Version_unchanged_title;
                BackButtonVisibility = Visibility.Collapsed;
                ButtonVisibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Closes the main window and shows an error when no .aac package sits next to the
        /// application, and returns false; later steps index the file list without checking.
        /// </summary>
        private bool CheckIfAACFileExists()
        {
            var dataFiles = Directory.GetFiles(applicationDirectory, "*.aac");
            // Stays empty when no .aac file is listed, and the check below treats that the same as
            // a missing file.
            string aacFileName = "";
            if (dataFiles != null && dataFiles.Length > 0)
            {
                aacFileName = Path.Combine(applicationDirectory, dataFiles[0]);
            }
            // File.Exists also catches a package that disappears between the listing and this
            // check.
            if (string.IsNullOrEmpty(aacFileName) || !File.Exists(aacFileName))
            {
                // The main window is closed before the message box is shown, so the error appears
                // without the wizard behind it.
                Application.Current.MainWindow.Close();
                MessageBoxWrapper.Show(Properties.Resources.NoAACFile_ErrorMsg, Properties.Resources.POSLoader);
                return false;
            }
            return true;
        }
    }
}

/*
 * Discovers terminals, lets the user pick one and downloads its details over FTP. The constructor
 * subscribes to POSConnection's two events and starts streaming. Each announced address is added
 * once to an observable list, which is then replaced by a copy sorted numerically with IPComparer.
 * Picking an item copies its address into IPAddressText. ConnectFTP, run by the page's command or
 * by MainViewModel, starts a BackgroundWorker that cleans up the address, downloads the terminal's
 * files and reads its serial number, software version and warranty flag. The completion handler
 * then tells App.MainVM to show the authorization page, or to close the progress bar and report
 * the error.
 */
using POSLoaderLibrary.LibraryUtils;
using POSLoaderWindows.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.IO;
using POSLoaderLibrary;
using System.Net.Sockets;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Windows;

namespace POSLoaderWindows.ViewModels
{
    /// <summary>
    /// Backs the terminal-selection page: lists terminals announced by POSConnection and, on Next,
    /// downloads their details over FTP.
    /// </summary>
    public class SelectPOSViewModel : ViewModelBase
    {
        /// <summary>
        /// Compared with POSLoaderLibrary.Environment.Testing to choose between adding list items
        /// directly and adding them through the dispatcher. Because this field is named
        /// Environment, the framework class has to be written System.Environment inside this class.
        /// </summary>
        private int Environment;
        POSConnection PosConnection;
        /// <summary>
        /// Replaced on each ConnectFTP call; DoWork reads CancellationPending from this field
        /// rather than from its sender argument.
        /// </summary>
        BackgroundWorker _backgroundWorker;
        string SerialNum;
        string SoftwareVer;
        bool isLifeTimeWarrantySuccess;
        /// <summary>
        /// Raises PropertyChanged with the given property name, so list items can notify their
        /// bindings without deriving from ViewModelBase.
        /// </summary>
        public class ModelBase : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            protected void NotifyPropertyChanged(String property)
            {
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
        }

        /// <summary>
        /// Wraps one dotted address string as a bindable list item; IPComparer sorts on
        /// IPAddressListItem.
        /// </summary>
        public class IPAddress : ModelBase
        {
            private string _IPAddressListItem;
            public string IPAddressListItem
            {
                get
                {
                    return _IPAddressListItem;
                }
                set
                {
                    _IPAddressListItem = value;
                    NotifyPropertyChanged("IPAddressListItem");
                }
            }

            public IPAddress()
            {

            }

            public IPAddress(string item)
            {
                this.IPAddressListItem = item;
            }
        }

        private ObservableCollection<IPAddress> _IPAddressListSource = new ObservableCollection<IPAddress>();
        public ObservableCollection<IPAddress> IPAddressListSource
        {
            get
            {
                return _IPAddressListSource;
            }
            set
            {
                _IPAddressListSource = value;
                NotifyPropertyChanged("IPAddressListSource");
            }
        }

        private IPAddress _SelectedIPAddress;
        public IPAddress SelectedIPAddress
        {
            get
            {
                return _SelectedIPAddress;
            }
            set
            {
                _SelectedIPAddress = value;
                // Selecting an item copies its address into the text box; assigning null throws
                // here.
                IPAddressText = _SelectedIPAddress.IPAddressListItem;
                NotifyPropertyChanged("SelectedIPAddress");
            }
        }

        private string _IPAddressText;
        public string IPAddressText
        {
            get
            {
                return _IPAddressText;
            }
            set
            {
                _IPAddressText = value;
                NotifyPropertyChanged("IPAddressText");
            }
        }
        public ICommand SelectPOSNextCommand { get; private set; }

        /// <summary>
        /// Both handlers are attached before StreamAvailablePOSSystems is called, so announcements
        /// raised as soon as streaming starts still reach them.
        /// </summary>
        public SelectPOSViewModel(int environment)
        {
            Environment = environment;
            SingletonBase<Logger>.Instance.LogStringInfo("Select POS View model Entered");
            PosConnection = new POSConnection();
            PosConnection.NewPOSInfoAvailable += PosConnection_NewPOSInfoAvailable;
            PosConnection.ErrorRetrievingPOSSystem += PosConnection_ErrorRetrievingPOSSystem;
            SingletonBase<Logger>.Instance.LogStringInfo("Select POS View model - Registered for streams");
            PosConnection.StreamAvailablePOSSystems();
            SingletonBase<Logger>.Instance.LogStringInfo("Streaming started");
            // The page's own Next command runs the same ConnectFTP that MainViewModel starts with
            // Task.Run.
            SelectPOSNextCommand = new RelayCommand(ConnectFTP);
        }

        /// <summary>
        /// MainViewModel calls this to decide whether Next should connect at all; an empty or null
        /// result means nothing has been chosen or typed.
        /// </summary>
        public string getIPAddress()
        {
            return IPAddressText;
        }

        public void ConnectFTP()
        {
            if (string.IsNullOrEmpty(IPAddressText))
            {
                return;
            }
            // A call while the previous download still runs starts no second one.
            if (_backgroundWorker != null && _backgroundWorker.IsBusy)
                return;
            // A fresh worker gets fresh handlers, so no handler is attached twice when the user
            // retries.
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
            // A newly created worker is never busy, so this check always passes.
            if (!_backgroundWorker.IsBusy)
                _backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// ConnectFTP may run on a thread-pool thread, so this handler can run off the UI thread.
        /// The MainVM methods it calls marshal to the dispatcher themselves.
        /// </summary>
        void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Result stays null when the work was cancelled, so this cast would throw;
            // cancellation is never requested in the shown code.
            if ((bool)e.Result)
            {
                App.MainVM.SetAuthorizationView();
            }
            else
            {
                App.MainVM.CloseProgressBar();
                MessageBoxWrapper.Show(Properties.Resources.POS_UnableToConnect_ErrorMsg);
            }
        }

        void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Downloaded terminal files are kept under the common application data folder,
                // created if absent.
                string workingPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                    + Path.DirectorySeparatorChar
                    + "Brimeto";

                Directory.CreateDirectory(workingPath);
                SingletonBase<Logger>.Instance.LogStringInfo("Path created" + workingPath);

                String[] corrections = IPAddressText.Split('.');
                for (int j = 0; j < corrections.Length; j++)
                {
                    int val = Convert.ToInt32(corrections[j]);
                    corrections[j] = Convert.ToString(val);
                }
                var ipText = String.Join(".", corrections);
                SingletonBase<Logger>.Instance.LogStringInfo("Connecting to IP Address" + ipText);
                FTPConnect fTPConnect = new FTPConnect(workingPath, ipText);
                bool downloadSuccess = fTPConnect.DownloadPOSFiles();

                // Cancellation is checked between each FTP step, so a cancelled run stops before
                // its next network call.
                if (_backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                if (!downloadSuccess)
                {
                    e.Result = false;
                    return;
                }
                // These values are only kept in fields here and are not copied to the POSDevice
                // singleton in this file.
                SerialNum = fTPConnect.GetSerialNumber();
                SingletonBase<Logger>.Instance.LogStringInfo("serial file -" + SerialNum);

                if (_backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                SoftwareVer = fTPConnect.GetOldSoftwareInfo();
                SingletonBase<Logger>.Instance.LogStringInfo("software file -" + SoftwareVer);

                if (_backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                isLifeTimeWarrantySuccess = fTPConnect.IsLifetimeWarrantyAvailable();
                SingletonBase<Logger>.Instance.LogStringInfo("lifetime file -" + isLifeTimeWarrantySuccess);


                // By this point downloadSuccess is always true, because the false case has already
                // returned, so Result is set to true.
                if (downloadSuccess)
                    e.Result = true;
                else
                    e.Result = false;
            }
            catch (Exception ex)
            {
                // Any failure, whether in folder creation, parsing or FTP, is logged and reported
                // as false, which leads to the same connect error message.
                SingletonBase<Logger>.Instance.LogStringInfo("Couldn't create file" + ex.Message);
                e.Result = false;
            }
        }

        /// <summary>
        /// Subscribed in the constructor and removed by UnRegisterStreams, which is only called
        /// from here.
        /// </summary>
        void PosConnection_ErrorRetrievingPOSSystem(Exception ex)
        {
            // After a discovery error no further terminals are added to the list.
            UnRegisterStreams();

            // An inner exception of null adds nothing to the text, so no null check is needed
            // here.
            string exceptionMsg = "Exception raised" + ex.Message + "\n" + ex.InnerException + "\n" + ex.StackTrace + "\n" + ex.Source;
            SingletonBase<Logger>.Instance.LogStringInfo(exceptionMsg);
        }

        /// <summary>
        /// May be raised off the UI thread, which is why outside testing the add is sent to the
        /// dispatcher. The duplicate check runs on the caller's thread.
        /// </summary>
        void PosConnection_NewPOSInfoAvailable(POSIPAddress obj)
        {
            // Duplicates are ignored because terminals can be announced more than once.
            if (IPAddressListSource.Any(x => x.IPAddressListItem == obj.IPAddress))
            {
                return;
            }
            SingletonBase<Logger>.Instance.LogStringInfo("New POS info received" + obj.IPAddress);

            // In the testing environment there may be no WPF application, so the item is added
            // directly.
            if (Environment == (int)POSLoaderLibrary.Environment.Testing)
            {
                IPAddressListSource.Add(new IPAddress(obj.IPAddress));
                Console.WriteLine(obj.IPAddress);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IPAddressListSource.Add(new IPAddress(obj.IPAddress));
                });
            }

            // The list is replaced with a sorted copy and the setter notifies the binding; this
            // runs on the event's thread, not through the dispatcher.
            IPAddressListSource = new ObservableCollection<IPAddress>(
                        IPAddressListSource.OrderBy(p => p, new IPComparer()));
            SingletonBase<Logger>.Instance.LogStringInfo("Added to list");
        }

        private class IPComparer : IComparer<IPAddress>
        {
            public int Compare(IPAddress ipaddress1, IPAddress ipaddress2)
            {
                var ip1 = ipaddress1.IPAddressListItem;
                var ip2 = ipaddress2.IPAddressListItem;
                var ip1Array = ip1.Split('.');
                var ip2Array = ip2.Split('.');
                return ip1Array.Zip(ip2Array, (x, y) => int.Parse(x).CompareTo(int.Parse(y)))
                .FirstOrDefault(i => i != 0);
            }
        }
        /// <summary>
        /// Removes both handlers, so this instance gets no more announcements or error reports.
        /// </summary>
        void UnRegisterStreams()
        {
            PosConnection.NewPOSInfoAvailable -= PosConnection_NewPOSInfoAvailable;
            PosConnection.ErrorRetrievingPOSSystem -= PosConnection_ErrorRetrievingPOSSystem;
        }

    }
}

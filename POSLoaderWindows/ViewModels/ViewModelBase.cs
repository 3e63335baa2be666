/*
 * Gives view models property-change notification and a command that closes the application. The
 * constructor sets up a per-name cache of event arguments and binds CloseCommand to
 * CloseApplication. CloseApplication first raises RequestClose so listening views can react, then
 * shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using POSLoaderWindows.Utils;


namespace POSLoaderWindows.ViewModels
{

    public class ViewModelBase : INotifyPropertyChanged, ICloseable
    {
        private readonly Dictionary<string, PropertyChangedEventArgs> eventArgsCache;

        public ICommand CloseCommand { get; private set; }

        protected ViewModelBase()
        {
            this.eventArgsCache = new Dictionary<string, PropertyChangedEventArgs>();
            // RelayCommand runs this parameterless delegate when it is executed with a null
            // parameter.
            this.CloseCommand = new RelayCommand(this.CloseApplication);
        }

        private void CloseApplication()
        {
            // Copying the event to a local keeps it from becoming null between the check and the
            // call.
            var handler = this.RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);

            // Runs after RequestClose handlers return.
            Application.Current.Shutdown();
        }

        #region Property Change Notification

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventArgs args;
            // The first notification for a name creates and stores its args; later ones reuse that
            // instance.
            if (!this.eventArgsCache.TryGetValue(propertyName, out args))
            {
                args = new PropertyChangedEventArgs(propertyName);
                this.eventArgsCache.Add(propertyName, args);
            }
            this.NotifyPropertyChanged(args);
        }

        protected void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            var handler = this.PropertyChanged;
            if (null != handler)
                handler(this, args);
        }

        protected void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        #endregion // Property Change Notification

        #region Close Request

        /// <summary>
        /// Raised when this view model is asking it's view to close itself.
        /// Provides a decoupled interface.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        #endregion // Close Request
    }
}

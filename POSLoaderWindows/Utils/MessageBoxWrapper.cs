/*
 * Counts the message boxes currently shown so that IsOpen can tell callers one is up. Each Show
 * overload ends in the four-argument one, which raises the count around the modal call with
 * Interlocked, so boxes from several threads or nested boxes add up and IsOpen stays true until
 * the last one closes.
 */
using System.Threading;
using System.Windows;

namespace POSLoaderWindows.Utils
{
    /// <summary>
    /// MessageBox.Show that records whether a box is open, so that a click behind it starts no
    /// new work.
    /// </summary>
    public static class MessageBoxWrapper
    {
        private static int openCount;

        public static bool IsOpen
        {
            get { return openCount > 0; }
        }

        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Interlocked.Increment(ref openCount);
            try
            {
                return MessageBox.Show(messageBoxText, caption, button, icon);
            }
            finally
            {
                // This is in finally, so a Show that throws still lowers the count and IsOpen is
                // not left true.
                Interlocked.Decrement(ref openCount);
            }
        }
    }
}

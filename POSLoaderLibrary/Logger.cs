using System;
using System.IO;
using POSLoaderLibrary.LibraryUtils;

namespace POSLoaderLibrary
{
    /// <summary>
    /// Appends time-stamped lines to the loader's log file in the working folder.
    /// </summary>
    public class Logger : SingletonBase<Logger>
    {
        private readonly object fileLock = new object();

        public void LogStringInfo(string message)
        {
            try
            {
                lock (fileLock)
                {
                    Directory.CreateDirectory(LibraryConstants.WORKING_FOLDER);
                    File.AppendAllText(Path.Combine(LibraryConstants.WORKING_FOLDER, LibraryConstants.LOG_FILE),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + System.Environment.NewLine);
                }
            }
            catch (Exception exc)
            {
                // The log must never stop the wizard.
                Console.WriteLine(exc.Message);
            }
        }
    }
}

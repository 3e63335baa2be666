using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using POSDeviceStub;
using POSLoaderLibrary.LibraryUtils;
using POSLoaderLibrary.POSDevice.Header;
using Xunit;

namespace POSLoaderLibrary.Tests
{
    /// <summary>
    /// The library against terminal stand-ins on loopback addresses, called as the program's view
    /// models call it. One class, so the tests that share the POSDevice singleton run in turn.
    /// </summary>
    public class TerminalTests
    {
        private static POSDevice.POSDevice Device => SingletonBase<POSDevice.POSDevice>.Instance;

        /// <summary>
        /// Polls every 200 ms for up to 15 s and then evaluates the condition once more, so a
        /// condition that turns true right at the deadline still passes. It never throws on timeout
        /// and leaves the failure to Assert.True.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.Elapsed < TimeSpan.FromSeconds(15))
                Thread.Sleep(200);
            return condition();
        }

        [Fact]
        public void DiscoveryListsEveryTerminalAlsoAfterBack()
        {
            using (new Terminal("127.0.0.11", TestFiles.WriteTerminal("1", "MV", "16.05", null)))
            using (new Terminal("127.0.0.12", TestFiles.WriteTerminal("2", "MV", "16.05", null)))
            {
                var errors = new ConcurrentBag<Exception>();
                var first = new POSConnection();
                first.ErrorRetrievingPOSSystem += errors.Add;
                // The first page's socket is closed by the second call to
                // StreamAvailablePOSSystems. Its Listen then ends without an error because
                // listener no longer equals its client, which Assert.Empty(errors) checks.
                first.StreamAvailablePOSSystems();

                // Back and Select POS again: a second page listens while the first one's is replaced.
                var found = new ConcurrentDictionary<string, int>();
                var second = new POSConnection();
                second.NewPOSInfoAvailable += pos => found.AddOrUpdate(pos.IPAddress, 1, (_, n) => n + 1);
                second.ErrorRetrievingPOSSystem += errors.Add;
                second.StreamAvailablePOSSystems();

                // Only the second page records addresses, so finding both shows that the
                // replacement socket receives.
                Assert.True(WaitFor(() => found.ContainsKey("127.0.0.11") && found.ContainsKey("127.0.0.12")));
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void ConnectReadsTheTerminalIntoPOSDevice()
        {
            string local = TestFiles.NewFolder();
            using (new Terminal("127.0.0.21", TestFiles.WriteTerminal("123456", "MV", "16.05", LibraryConstants.LIFE_TIME_WARRANTY)))
            {
                var ftp = new FTPConnect(local, "127.0.0.21");
                // DownloadPOSFiles records only IPAddress. Each getter then parses its local copy
                // and stores the value on the device, which the asserts below read.
                Assert.True(ftp.DownloadPOSFiles());
                ftp.GetSerialNumber();
                ftp.GetOldSoftwareInfo();
                ftp.IsLifetimeWarrantyAvailable();
            }
            Assert.Equal("127.0.0.21", Device.IPAddress);
            Assert.Equal("123456", Device.SerialNum);
            Assert.Equal("16.05", Device.oldSoftwareVersion);
            Assert.True(Device.IsLifetimeWarrantyAvailable);

            // Another terminal into the same folder: no warranty file, so none is left from the first.
            using (new Terminal("127.0.0.22", TestFiles.WriteTerminal("654321", "MV", "16.05", null)))
            {
                // This reuses the same local folder, and DownloadPOSFiles deletes lifetime.txt
                // before it checks the server, so the first terminal's copy cannot make this check
                // true.
                var ftp = new FTPConnect(local, "127.0.0.22");
                Assert.True(ftp.DownloadPOSFiles());
                Assert.False(ftp.IsLifetimeWarrantyAvailable());
                Assert.False(Device.IsLifetimeWarrantyAvailable);
            }

            Assert.False(new FTPConnect(local, "127.0.0.23").DownloadPOSFiles());
        }

        [Fact]
        public void UploadInstallsOnlyAMatchingPackage()
        {
            string terminalFolder = TestFiles.WriteTerminal("123456", "MV", "16.05", null);
            using (new Terminal("127.0.0.31", terminalFolder))
            {
                // An ME package for an MV terminal is refused by the product check before anything
                // is sent, so no .aac file reaches the terminal folder.
                string wrong = TestFiles.WritePackage(TestFiles.NewFolder(), "ME1701.bin");
                Assert.Equal((int)ErrorCode.WRONG_FIRMWARE, new FTPConnect(wrong, "127.0.0.31").UploadFirmwareFile());
                Assert.Empty(Directory.GetFiles(terminalFolder, "*.aac"));

                string package = TestFiles.WritePackage(TestFiles.NewFolder(), "MV1701.bin");
                Assert.Equal((int)ErrorCode.success, new FTPConnect(package, "127.0.0.31").UploadFirmwareFile());

                var unpacked = new FTPConnect(TestFiles.NewFolder(), "127.0.0.31");
                Assert.True(WaitFor(() => unpacked.GetCurrentSoftwareVersion() == "17.01"));
                Assert.Equal("17.01", Device.CurrentSoftwareVersion);
            }

            string noTerminal = TestFiles.WritePackage(TestFiles.NewFolder(), "MV1701.bin");
            Assert.Equal((int)ErrorCode.UPLOAD_FAILED, new FTPConnect(noTerminal, "127.0.0.39").UploadFirmwareFile());
        }

        [Fact]
        public void IsIpAddressAliveAnswersForLoopbackOnly()
        {
            var connection = new POSConnection();
            Assert.True(connection.IsIpAddressAlive("127.0.0.1"));
            Assert.False(connection.IsIpAddressAlive("300.1.2.3"));
        }
    }
}

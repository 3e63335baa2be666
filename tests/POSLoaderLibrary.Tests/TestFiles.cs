using System;
using System.Formats.Tar;
using System.IO;

namespace POSLoaderLibrary.Tests
{
    /// <summary>
    /// Writes the files that the tests read: packages and terminal file folders.
    /// </summary>
    internal static class TestFiles
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "POSLoaderTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A package: a tar archive whose first entry is named like "MV1701.bin".
        /// </summary>
        public static string WritePackage(string folder, string firstEntry)
        {
            string path = Path.Combine(folder, "firmware.aac");
            using (var tar = new TarWriter(File.Create(path), TarEntryFormat.Ustar, false))
            {
                tar.WriteEntry(new UstarTarEntry(TarEntryType.RegularFile, firstEntry) { DataStream = new MemoryStream(new byte[600]) });
            }
            return path;
        }

        /// <summary>
        /// A terminal's files: serial, version and, when a marker is given, lifetime warranty.
        /// </summary>
        public static string WriteTerminal(string serial, string product, string software, string lifetimeMarker)
        {
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, LibraryConstants.SERIAL_NUM_FILE), "SERIAL " + serial + "\n");
            File.WriteAllText(Path.Combine(folder, LibraryConstants.SOFTWARE_VER_FILE),
                "PRODUCT " + product + "\nVERSION 4125\nSOFTWARE " + software + "\nICD 2.3\n");
            if (lifetimeMarker != null)
                File.WriteAllText(Path.Combine(folder, LibraryConstants.LIFETIME_WARRANTY_FILE), lifetimeMarker + "\n");
            return folder;
        }
    }
}

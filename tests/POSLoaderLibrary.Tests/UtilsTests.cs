/*
 * Checks Utils parsing against the Resources folder under the test binaries and against files
 * written by TestFiles. After each read of the package, INI or licence, AssertClosed confirms that
 * no handle is left open. The cases cover package naming, the INI contact sections, refused
 * authorization codes, and empty defaults for missing or malformed terminal files.
 */
using System;
using System.IO;
using POSLoaderLibrary.LibraryUtils;
using POSLoaderLibrary.POSDevice;
using Xunit;

namespace POSLoaderLibrary.Tests
{
    public class UtilsTests
    {
        private static readonly string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly string ini = Path.Combine(resources, LibraryConstants.LOADER_INI_FILE);

        /// <summary>
        /// Throws while another handle still has the file open.
        /// </summary>
        private static void AssertClosed(params string[] files)
        {
            // Opening with FileShare.None fails with an IOException while any other handle is
            // open, so a handle leaked by Utils shows up as a test exception.
            foreach (string file in files)
                new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
        }

        [Fact]
        public void LicencePageReadsPackageModelAndLicence()
        {
            string package = TestFiles.WritePackage(TestFiles.NewFolder(), "MV1701.bin");

            Assert.Equal("MV", Utils.GetPOSType(package));
            Assert.Equal("17.01", Utils.RetrieveFirmwareVersion(package));
            Assert.Equal("4125/4126", Utils.GetPOSModel("MV"));
            // Reading the firmware version also stores it on the POSDevice singleton, where
            // AuthorizationViewModel later takes newSoftwareVersion for the code check.
            Assert.Equal("17.01", SingletonBase<POSDevice.POSDevice>.Instance.newSoftwareVersion);
            Assert.Contains("LICENSE AGREEMENT", Utils.RetrieveLicenseInfo(Path.Combine(resources, "license.txt")));
            AssertClosed(package, ini, Path.Combine(resources, "license.txt"));
        }

        [Fact]
        public void ContactInfoPicksTheSectionOfThePOSType()
        {
            string mv = Utils.GetContactInfo("MV");
            string me = Utils.GetContactInfo("ME");

            Assert.StartsWith("POS Service Centre MV/HD" + System.Environment.NewLine, mv);
            Assert.Contains("mv-service@example.com", mv);
            // The MV text must lack the web line of the other section, and the ME text must lack
            // the MV address, so each type gets one section only.
            Assert.DoesNotContain("www.example.com", mv);
            Assert.StartsWith("POS Service Centre" + System.Environment.NewLine, me);
            Assert.Contains("service@example.com", me);
            Assert.DoesNotContain("mv-service", me);
            AssertClosed(ini);
        }

        [Theory]
        [InlineData("ABCDEFGHJK")]     // decodes, but to other registration data
        [InlineData("ABC-DEF")]        // '-' is outside base 36
        [InlineData("9999999999999999")] // too large for 64 bits
        public void AuthCodeCheckRefusesWrongCodes(string code)
        {
            // Every code must be refused by returning false, not by throwing, even the two that
            // cannot decode at all.
            Assert.False(Utils.isAuthCodeValid("4125/4126", "123456", "17.01", code));
        }

        [Fact]
        public void TerminalFilesAreParsed()
        {
            string folder = TestFiles.WriteTerminal("123456", "MV", "16.05", LibraryConstants.LIFE_TIME_WARRANTY);

            Assert.Equal("123456", Utils.RetrieveSerialNum(folder));
            Assert.Equal("16.05", Utils.RetrieveSoftwareVersion(folder));
            Assert.Equal("MV", Utils.GetProductType(folder));
            Assert.True(Utils.CheckIfLifetimeWarrantyExists(folder));
        }

        [Fact]
        public void MissingOrMalformedTerminalFilesGiveEmptyValues()
        {
            string empty = TestFiles.NewFolder();
            Assert.Equal("", Utils.RetrieveSerialNum(empty));
            Assert.Equal("", Utils.RetrieveSoftwareVersion(empty));
            Assert.Equal("", Utils.GetProductType(empty));
            Assert.False(Utils.CheckIfLifetimeWarrantyExists(empty));

            // Version file without ICD marker, a warranty file with other text
            string folder = TestFiles.WriteTerminal("42", "ME", "16.05", "lifetime warranty");
            // The version file is rewritten without its ICD line: the version read now gives ""
            // although a SOFTWARE line remains, while the product read still finds PRODUCT.
            File.WriteAllText(Path.Combine(folder, LibraryConstants.SOFTWARE_VER_FILE), "PRODUCT ME\nVERSION 3320\nSOFTWARE 16.05\n");
            Assert.Equal("", Utils.RetrieveSoftwareVersion(folder));
            Assert.Equal("ME", Utils.GetProductType(folder));
            // The lowercase text does not count as the marker, so the warranty check does not
            // ignore case.
            Assert.False(Utils.CheckIfLifetimeWarrantyExists(folder));
        }
    }
}

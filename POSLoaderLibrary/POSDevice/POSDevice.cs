namespace POSLoaderLibrary.POSDevice
{
    /// <summary>
    /// The terminal being upgraded and the package being installed, shared through
    /// SingletonBase&lt;POSDevice&gt;.Instance by the wizard's pages.
    /// </summary>
    public class POSDevice
    {
        public string IPAddress { get; set; }
        public string SerialNum { get; set; }
        public string POSModel { get; set; }
        public string oldSoftwareVersion { get; set; }
        public string newSoftwareVersion { get; set; }
        public string CurrentSoftwareVersion { get; set; }
        public bool IsLifetimeWarrantyAvailable { get; set; }

        public void InitialiseValues()
        {
            IPAddress = "";
            SerialNum = "";
            POSModel = "";
            oldSoftwareVersion = "";
            newSoftwareVersion = "";
            CurrentSoftwareVersion = "";
            IsLifetimeWarrantyAvailable = false;
        }
    }
}

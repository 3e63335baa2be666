namespace POSLoaderLibrary
{
    /// <summary>
    /// A terminal that announced itself on the network.
    /// </summary>
    public class POSIPAddress
    {
        public string IPAddress { get; set; }
    }
}

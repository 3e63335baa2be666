using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace POSLoaderLibrary
{
    /// <summary>
    /// Finds terminals on the network and checks whether one answers. The constructor starts
    /// nothing.
    /// </summary>
    public class POSConnection
    {
        /// <summary>
        /// The one discovery socket of the process; a newer page's listener replaces it.
        /// </summary>
        private static UdpClient listener;
        private static readonly object listenerLock = new object();

        public event Action<POSIPAddress> NewPOSInfoAvailable;
        public event Action<Exception> ErrorRetrievingPOSSystem;

        /// <summary>
        /// Returns at once and listens in the background on the discovery port: each datagram is a
        /// terminal announcing itself, reported with the sender's address.
        /// </summary>
        public void StreamAvailablePOSSystems()
        {
            UdpClient client;
            try
            {
                lock (listenerLock)
                {
                    if (listener != null)
                        listener.Close();
                    listener = client = new UdpClient(LibraryConstants.DISCOVERY_PORT);
                }
            }
            catch (SocketException exc)
            {
                ErrorRetrievingPOSSystem?.Invoke(exc);
                return;
            }
            Task.Run(() => Listen(client));
        }

        private void Listen(UdpClient client)
        {
            try
            {
                while (true)
                {
                    IPEndPoint sender = null;
                    client.Receive(ref sender);
                    NewPOSInfoAvailable?.Invoke(new POSIPAddress { IPAddress = sender.Address.ToString() });
                }
            }
            catch (Exception exc)
            {
                // A socket closed for a newer listener ends quietly.
                if (listener == client)
                    ErrorRetrievingPOSSystem?.Invoke(exc);
            }
        }

        /// <summary>
        /// Pings the address; false on any failure, including an address that does not parse.
        /// </summary>
        public bool IsIpAddressAlive(string ipAddress)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(IPAddress.Parse(ipAddress), LibraryConstants.PING_TIMEOUT).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

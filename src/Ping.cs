using System.Net.NetworkInformation;

namespace PocketStockQuote
{
    public class Ping
    {
        /// <summary>
        /// Sends one ICMP echo; false when it is not answered or the name does not resolve.
        /// </summary>
        public bool PingIP(string address)
        {
            try
            {
                using(System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                {
                    return ping.Send(address).Status == IPStatus.Success;
                }
            }
            catch(PingException)
            {
                return false;
            }
            catch(System.Net.Sockets.SocketException)
            {
                // Mono throws this itself for a name that does not resolve.
                return false;
            }
        }
    }
}

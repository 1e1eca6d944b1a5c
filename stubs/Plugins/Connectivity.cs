// Stand-in for Xam.Plugin.Connectivity (not served by any registry here): only the members the app calls.
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    public class Connectivity
    {
        /// <summary> Set by a test, as a phone's flight mode would be: no network while it is on. </summary>
        public bool FlightMode { get; set; }

        public bool IsConnected => !FlightMode && NetworkInterface.GetIsNetworkAvailable();
    }
}

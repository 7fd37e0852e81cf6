// Replacement for the Xam.Plugin.Connectivity package, which is not served: CrossConnectivity.Current
// as NetworkService calls it, written for this project over System.Net.NetworkInformation.
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static IConnectivity current;

        /// <summary>
        /// One shared instance, made on first use.
        /// </summary>
        public static IConnectivity Current
        {
            get { return current ?? (current = new ConnectivityImplementation()); }
        }
    }
}

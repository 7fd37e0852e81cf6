// Replacement for the Xam.Plugin.Connectivity package, which is not served: the ConnectionType
// member NetworkService reads, written for this project.
namespace Plugin.Connectivity.Abstractions
{
    public enum ConnectionType
    {
        WiFi
    }
}

/*
 * Connection kinds matched by name to the plugin's values; Mobile shares Cellular's value.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity
{
    public enum ConnectivityType
    {
        Cellular,
        WiFi,
        Desktop,
        Wimax,
        Other,
        Bluetooth,
        // names 003 uses
        Mobile = Cellular
    }
}

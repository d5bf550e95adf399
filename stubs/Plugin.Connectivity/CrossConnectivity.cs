// Stand-in for Plugin.Connectivity: CrossConnectivity.Current.IsConnected, a settable flag (true by default).
namespace Plugin.Connectivity
{
    public class Connectivity
    {
        /// <summary>Whether the device is online; a host or test may set it to false.</summary>
        public bool IsConnected { get; set; } = true;
    }

    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }
}

// Stand-in for Xam.Plugin.Connectivity (the phone's network state): connected by default, and the
// host switches it. A remote counts as reachable while the phone is connected.
using System.Threading.Tasks;

namespace Plugin.Connectivity
{
    public class CrossConnectivity
    {
        public static CrossConnectivity Current { get; } = new CrossConnectivity();

        public bool IsConnected { get; set; } = true;

        public Task<bool> IsRemoteReachable(string host)
        {
            return Task.FromResult(IsConnected);
        }
    }
}

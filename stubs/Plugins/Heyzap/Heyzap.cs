// Stand-in for the Heyzap ad SDK. No ad service is rebuilt: an incentivized ad is always reported
// available (the game's own code then decides, by GAMETYPE, between the device toast, the native
// video call and an immediate reward); no ad ever calls a display listener.
namespace Heyzap
{
    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        public static bool IsAvailable()
        {
            return true;
        }

        public static void SetDisplayListener(AdDisplayListener listener)
        {
        }
    }

    public class HZBannerShowOptions
    {
    }
}

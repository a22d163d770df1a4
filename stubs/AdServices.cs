// Stand-ins for the ad services the level names (Chartboost, Unity Ads and the AdMob manager): there are no
// ads here, so none is ever ready and showing one does nothing.
namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public static class Chartboost
    {
        public static void cacheInterstitial(CBLocation location) { }
        public static bool hasInterstitial(CBLocation location) { return false; }
        public static void showInterstitial(CBLocation location) { }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() { return false; }
        public static void Show() { }
    }
}

public class AdmobManager
{
    public static readonly AdmobManager Instance = new AdmobManager();

    public void ShowInterstitial() { }
}

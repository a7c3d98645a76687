/*
 * Routes rewarded-video requests and reports their outcome through two events that other
 * components subscribe to. ShowIncentivized picks a path by the GAMETYPE preference: a native
 * toast, a native ad call that names this object and VideoCallBack, or a direct call to
 * VideoCallBack. VideoCallBack raises UserWatchedRewardedVideo unless the id contains adfail. A
 * display listener set in Start can also raise either event from the ad SDK's state strings.
 */
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Utils;

namespace Vallatra.Ad
{
    public class HeyzapAd : Singleton<HeyzapAd>
    {

        [SerializeField] private
        bool testAd;

        [SerializeField] private
        bool useBanners;

        Heyzap.HZBannerShowOptions bannerOptions;

        [SerializeField] private
        bool useRewardVideo = true;

        public event System.Action UserWatchedRewardedVideo;
        public event System.Action UserDoesntWatchRewardedVideo;

        public bool DoesRewardVideoAvailable
        {
            get { return Heyzap.HZIncentivizedAd.IsAvailable(); }
        }

        void Start()
        {
            if (useRewardVideo)
                SetUpRewardedVideo();
        }



        /// <summary>
        /// Static, so the listener reaches the events through Instance rather than this; each event
        /// is checked for subscribers before it is raised.
        /// </summary>
        static void SetUpRewardedVideo()
        {
            Heyzap.HZIncentivizedAd.SetDisplayListener((adState, adTag) =>
            {
                if (adState.Equals("incentivized_result_complete") && Instance.UserWatchedRewardedVideo != null)
                    Instance.UserWatchedRewardedVideo();
                if (adState.Equals("incentivized_result_incomplete") && Instance.UserDoesntWatchRewardedVideo != null)
                    Instance.UserDoesntWatchRewardedVideo();
            });
        }

        void SetupBanners()
        {

        }

        public void ShowBanner()
        {
            Debug.Log("====>显示横幅");
        }


        public void HideBanner()
        {
        }

        public void DestroyBanner()
        {
        }

        public void ShowIncentivized()
        {
            Debug.Log("====>显示激励广告");
            if (PlayerPrefs.GetString("GAMETYPE") == "ONLINE")
            {
                AndroidJavaClass toastClass = new AndroidJavaClass("edu.Ka");

                toastClass.CallStatic("toast", new object[] { "暂未开启广告" });
            }
            else if(PlayerPrefs.GetString("GAMETYPE") == "AD")
            {

                AndroidJavaClass adClass = new AndroidJavaClass("edu.Ka");

                // The third argument is one comma-joined string holding this object's name, the
                // method name VideoCallBack and adID.
                adClass.CallStatic("showKds", new object[] { "video", 4, this.name + ",VideoCallBack,adID" });
            }
            else
            {
                // Any other GAMETYPE, including an unset one read as an empty string, grants the
                // reward at once, since the id passed here does not contain adfail.
                VideoCallBack("AdId");
            }
        }

        public void ShowInterstitial()
        {

            Debug.Log("====>显示插屏");
        }

        public void VideoCallBack(string AdId)
        {
            if (AdId.Contains("adfail"))
            {
                Debug.Log("====>");

                AndroidJavaClass toastClass = new AndroidJavaClass("edu.Ka");

                toastClass.CallStatic("toast", new object[] { "广告暂未开启" });
            }
            else
            {


                if (Instance.UserWatchedRewardedVideo != null)
                    Instance.UserWatchedRewardedVideo();

            }
        }
    }
}

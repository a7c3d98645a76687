/*
 * Turns a Button into a rewarded-video trigger that runs the reward given to SetReward once the ad
 * reports completion. Every enabled button subscribes to the same UserWatchedRewardedVideo event,
 * so the activated flag marks which one was clicked: a click clears the flag on all buttons found
 * at enable time, then sets its own.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Vallatra.Ad
{
    [RequireComponent(typeof(Button))]


    public class RewardVideoButton : MonoBehaviour
    {

        System.Action RewardAction;
        Button button;
        public bool activated;

        RewardVideoButton[] rewardButtons;

        public void SetReward(System.Action RewardAction)
        {
            this.RewardAction = RewardAction;
        }

        void OnEnable()
        {
            button = GetComponent<Button>();        
            // Clearing the listeners first keeps repeated enables from adding ShowIncentivized
            // more than once.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ShowIncentivized);

            
            HeyzapAd.Instance.UserWatchedRewardedVideo += GiveReward;


            rewardButtons = FindObjectsOfType<RewardVideoButton>();


            DisableRewardButtons();
        }

        void DisableRewardButtons()
        {
            for (int i = 0; i < rewardButtons.Length; i++)
            {
                rewardButtons[i].activated = false;
            }
        }

        void GiveReward()
        {
            if (activated)
            {
                RewardAction.Invoke();
            }

            activated = false;
        }

        
		void OnDisable()
        {
			HeyzapAd.Instance.UserWatchedRewardedVideo -= GiveReward;

		}

        void ShowIncentivized()
        {
            Debug.Log("====>胜利界面双倍按钮");
            DisableRewardButtons();

            activated = true;
            HeyzapAd.Instance.ShowIncentivized();
        }

        void Update()
        {
            // Debug builds keep the button clickable even when no video is reported available.
            if(Debug.isDebugBuild)
            {
                button.interactable = true;
                return;
            }
            button.interactable = HeyzapAd.Instance.DoesRewardVideoAvailable;
        }
    }
}

/*
 * Gives every rewarded-video button the same reward callback, which adds money and saves straight
 * away.
 */
using Vallatra.Ad;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Rewards
{
    using Data;

    public class RewardController : MonoBehaviour
    {
        [SerializeField] private RewardVideoButton[] buttons;

        private void Start()
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetReward(() =>
                {
                    int lvl = Singleton<GameData>.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
                    // The reward is 40 times the economy upgrade level, with level 0 counted as 1.
                    // Levels 0 and 1 give 40 and level 3 gives 120; saving at once keeps the
                    // reward stored.
                    if (lvl < 1) lvl = 1;
                    Singleton<GameData>.Instance.moneyData.Money += 40 * lvl;
                    Singleton<GameData>.Instance.saveData.Save();
                });
            }
        }
    }
}

/*
 * A coin-collecting goal: Listen stores the GameState, zeroes the count and subscribes to
 * CoinPicked, each pick adds one, and LevelFinished is called once the count reaches needCoins.
 */
using UnityEngine;

using VallaTra.Game;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Coin Data", menuName = "Data/Level Data/ Level Coin ", order = 2)]
    public class LevelCollectCoins : Level
    {
        [SerializeField] int needCoins;
        [ReadOnly, SerializeField] int currentCoins;
        GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            // The count lives on the shared asset, so it is reset each time the level starts
            // listening.
            currentCoins = 0;
            state.CoinPicked += OnCoinPicked;
        }

        public override void Unlisten()
        {
            state.CoinPicked -= OnCoinPicked;
        }

        void OnCoinPicked()
        {
            currentCoins++;
            // Uses >=, so with needCoins 3 the third pick finishes the level.
            if (currentCoins >= needCoins)
            {
                state.LevelFinished();
            }
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return $"{Singleton<LocalizationService>.Instance.GetTextByKey("coins")}: {currentCoins}/{needCoins}";
        }
    }
}

/*
 * A race goal: Listen subscribes to PointReached and a reached point calls LevelFinished. It
 * overrides GetLoseMessage, using the loseMessage field as a localization key, and GetLevelInfo
 * localizes shortDescriptionLocalizationKey.
 */
using UnityEngine;

using VallaTra.Game;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Race", menuName = "Data/Level Data/Level Race ", order = 10)]
    public class LevelRace : Level
    {
        [SerializeField] string shortDescriptionLocalizationKey;
        [SerializeField] string loseMessage;

        GameState state;

        public override void Listen(GameState state)
        {
            // Stored so OnPointReached and Unlisten use the GameState passed here.
            this.state = state;
            state.PointReached += OnPointReached;
        }

        void OnPointReached()
        {
            // No count or check: any PointReached while subscribed finishes the level.
            state.LevelFinished();
        }

        public override void Unlisten()
        {
            state.PointReached -= OnPointReached;
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return Singleton<LocalizationService>.Instance.GetTextByKey(shortDescriptionLocalizationKey);
        }

        public override string GetLoseMessage()
        {
            return Singleton<LocalizationService>.Instance.GetTextByKey(loseMessage);
        }
    }
}

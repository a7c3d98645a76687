/*
 * A reach-point goal: Listen subscribes to PointReached, each reached point calls LevelFinished,
 * and Unlisten removes the handler; the info text is the localized
 * shortDescriptionLocalizationKey.
 */
using UnityEngine;

using VallaTra.Game;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Reach Point", menuName = "Data/Level Data/Level Reach Point ", order = 2)]
    public class LevelReachPoint : Level
    {
        [SerializeField] string shortDescriptionLocalizationKey;

        GameState state;

        public override void Listen(GameState state)
        {
             this.state = state;
            state.PointReached += OnPointReached;
        }

        void OnPointReached()
        {
            state.LevelFinished();
        }

        public override void Unlisten()
        {
            state.PointReached -= OnPointReached;
        }

        /// <summary>
        /// No progress counter is kept, so the info text stays the same while the level runs.
        /// </summary>
        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return Singleton<LocalizationService>.Instance.GetTextByKey(shortDescriptionLocalizationKey);
        }
    }
}

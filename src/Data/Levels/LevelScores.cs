/*
 * A score goal: Listen zeroes currentScores and subscribes to LevelScoresChanged, and
 * LevelFinished is called once a reported score reaches needScores.
 */
using UnityEngine;

using VallaTra.Game;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Scores Data", menuName = "Data/Level Data/ Level Scores ", order = 2)]
    public class LevelScores : Level
    {
        [SerializeField] int needScores;
        [ReadOnly, SerializeField] int currentScores;
        GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            currentScores = 0;
            state.LevelScoresChanged += OnScoresChanged;
        }

        public override void Unlisten()
        {
            state.LevelScoresChanged -= OnScoresChanged;
        }

        void OnScoresChanged(int newScores)
        {
            // Takes the reported value as the new total instead of adding to it, so the event must
            // carry a running score; e.g. reports of 40 then 60 give 60, not 100.
            currentScores = newScores;

            if (newScores >= needScores)
            {
                state.LevelFinished();
            }
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return $"{Singleton<LocalizationService>.Instance.GetTextByKey("scores")}: {currentScores}/{needScores}";
        }
    }
}

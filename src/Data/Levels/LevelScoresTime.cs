/*
 * A timed score goal: it tracks the latest LevelScoresChanged total against needScores, and Listen
 * also starts the GameState timer with the time field.
 */
using UnityEngine;

using VallaTra.Game;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Scores Time Data", menuName = "Data/Level Data/ Level Time ", order = 4)]
    public class LevelScoresTime : Level
    {
        [SerializeField] float time;
        [SerializeField] int needScores;
        [ReadOnly, SerializeField] int currentScores;
        GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            currentScores = 0;
            state.LevelScoresChanged += OnScoresChanged;
            // Starting it here ties the timer to each run of the level; Unlisten does not touch
            // the timer.
            state.StartTimer(time, false);
        }

        public override void Unlisten()
        {
            state.LevelScoresChanged -= OnScoresChanged;
        }

        void OnScoresChanged(int newScores)
        {
            // Replaced, not added to: the event value is taken as the total.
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

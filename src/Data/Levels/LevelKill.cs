/*
 * A kill goal: Listen resets kills and subscribes to BotKill, each kill event may add one, and
 * LevelFinished is called when kills reach needKills. InfoChanged is raised on every kill event.
 */
using UnityEngine;

using VallaTra.Game;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Kill Data", menuName = "Data/Level Data/ Level Kill ", order = 1)]
    public class LevelKill : Level
    {
        [SerializeField] int needKills;
        [ReadOnly, SerializeField] int kills;
        [SerializeField] bool needToKillSpecialName;
        [SerializeField] string specialName;
        [SerializeField] string specialNameLocalizationName;
        GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            kills = 0;
            state.BotKill += OnBotKilled;
        }

        public override void Unlisten()
        {
            state.BotKill -= OnBotKilled;
        }

        void OnBotKilled(string nameKilled)
        {
            // With needToKillSpecialName set, only names that contain specialName as a substring
            // count, e.g. "Boss" matches "Boss_2"; without it every kill counts.
            if (needToKillSpecialName && nameKilled.Contains(specialName))
            {
                kills++;
            }
            else if (!needToKillSpecialName)
            {
                kills++;
            }

            // Raised before the finish check, even for kills that did not match.
            LevelInfoChanged();

            if (kills >= needKills)
            {
                state.LevelFinished();
            }
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return $"{Singleton<LocalizationService>.Instance.GetTextByKey(specialNameLocalizationName)}. {Singleton<LocalizationService>.Instance.GetTextByKey("killed")}: {kills}/{needKills}";
        }
    }
}

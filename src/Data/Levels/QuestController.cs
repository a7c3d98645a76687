/*
 * Runs the quest cycle in the open world. When the player reaches a giver, it picks the
 * least-started level and asks the GUI to propose it. On acceptance it listens to that level,
 * spawns the level's prefabs and points the quest arrow at them. GameState's Win, Dead and Lose
 * events go to the GUI, which calls FinishQuest back for the losses. FinishQuest removes the
 * spawned objects, unhooks the level and brings the givers back. While currentQuest is set,
 * further giver proximity is ignored.
 */
using Vallatra.Ad;
using VallaTra.Game;
using VallaTra.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestController : MonoBehaviour
    {
        [SerializeField]
        private QuestGUIController questGUI;
        [SerializeField]
        private QuestArrow questArrow;

        private Level[] levels;
        private QuestGiver[] questGivers;
        /// <summary>
        /// Set by PlayerNearQuestGiver and read by StartQuest, so a proposal has to come before
        /// acceptance.
        /// </summary>
        private QuestGiver currentQuestGiver;

        private List<GameObject> instantiatedQuestObjects;

        private Level currentQuest;

        void Start()
        {
            instantiatedQuestObjects = new List<GameObject>();

            levels = Singleton<GameData>.Instance.levelData.levels;
            questGivers = FindObjectsOfType<QuestGiver>();

            // These are removed again in OnDestroy, and GameState.instance must exist by the time
            // this Start runs.
            GameState.instance.Win += WinQuest;
            GameState.instance.Dead += LoseQuest;
            GameState.instance.Lose += LoseQuestWithMessage;
        }

        private void OnDestroy()
        {
            GameState.instance.Win -= WinQuest;
            GameState.instance.Dead -= LoseQuest;
            GameState.instance.Lose -= LoseQuestWithMessage;
            // A quest still running at destruction is unhooked so the level's InfoChanged no
            // longer points at this controller.
            if (currentQuest != null)
            {
                currentQuest.InfoChanged -= CurrentQuest_InfoChanged;
                currentQuest.Unlisten();
            }
        }

        private void LoseQuestWithMessage()
        {
            questGUI.LoseMessage(this, currentQuest);
        }

        private void LoseQuest()
        {
            questGUI.Lose(this, currentQuest);
        }

        private void WinQuest()
        {
            questGUI.Win(this, currentQuest);
        }


        /// <summary>
        /// With no quest running it still destroys tracked objects, disables the arrow and
        /// re-enables givers, because only the steps on currentQuest are null-checked.
        /// </summary>
        public void FinishQuest()
        {
            if (currentQuest != null)
                currentQuest.InfoChanged -= CurrentQuest_InfoChanged;

            if (instantiatedQuestObjects != null)
            {
                for (int i = 0, len = instantiatedQuestObjects.Count; i < len; i++)
                {
                    Destroy(instantiatedQuestObjects[i]);
                }
                instantiatedQuestObjects.Clear();
            }

            questArrow.Disable();
            if (currentQuest != null)
                currentQuest.Unlisten();
            // Clearing currentQuest lets PlayerNearQuestGiver propose quests again.
            currentQuest = null;

            EnableAllQuestGiversFarFromPlayer();
        }

        void EnableAllQuestGiversFarFromPlayer()
        {
            var player = GameState.instance.player.transform;
            for (int i = 0; i < questGivers.Length; i++)
            {
                // A giver hidden during the quest that is still within 30 units stays inactive,
                // while the Active setter runs on every giver.
                if (Vector3.Distance(player.position, questGivers[i].transform.position) > 30)
                {
                    questGivers[i].gameObject.SetActive(true);
                }
                questGivers[i].Active = true;
            }
        }

        void DisabelAllQuestGiversExcept(QuestGiver giver)
        {
            for (int i = 0; i < questGivers.Length; i++)
            {
                if (questGivers[i] != giver)
                    questGivers[i].gameObject.SetActive(false);
            }
            // The chosen giver keeps its GameObject, but Active false turns off its trigger,
            // billboard and glows so it cannot fire again during the quest.
            giver.Active = false;
        }

        internal void PlayerNearQuestGiver(QuestGiver questGiver)
        {
            if (currentQuest != null)
                return;

            currentQuestGiver = questGiver;
            // The level is chosen and its startedTimes raised before the player answers, so a
            // cancelled proposal still counts as a start.
            Level quest = ChooseLevel();

            questGUI.ProposeToCompleteQuest(this, quest, questGiver.giverCamera);
        }

        /// <summary>
        /// Picks at random among the levels with the lowest startedTimes. For example, counts
        /// {2,1,1} give minVal 1, one of the last two is picked, and it becomes 2. With no levels,
        /// indexing the empty withMin throws.
        /// </summary>
        private Level ChooseLevel()
        {
            int minVal = int.MaxValue;
            for (int i = 0; i < levels.Length; i++)
            {
                if (levels[i].startedTimes < minVal)
                {
                    minVal = levels[i].startedTimes;
                }
            }

            var withMin = levels.Where(level => level.startedTimes == minVal).ToArray();
            Level chosen = withMin[Random.Range(0, withMin.Length)];
            chosen.startedTimes++;
            return chosen;
        }

        internal void StartQuest(Level quest)
        {
            // An interstitial ad is requested before the quest state is set up.
            Singleton<HeyzapAd>.Instance.ShowInterstitial();

            currentQuest = quest;
            currentQuest.Listen(GameState.instance);
            currentQuest.InfoChanged += CurrentQuest_InfoChanged;
            // Called once directly so the mission text shows the level info at once rather than
            // after the first change.
            CurrentQuest_InfoChanged();

            DisabelAllQuestGiversExcept(currentQuestGiver);

            // The spawned objects are tracked so that FinishQuest can destroy them.
            instantiatedQuestObjects.Clear();
            if (quest.levelPrefabs != null && quest.levelPrefabs.Length > 0)
            {
                for (int i = 0; i < quest.levelPrefabs.Length; i++)
                {
                    instantiatedQuestObjects.Add(Instantiate(quest.levelPrefabs[i]));
                }

            }
            // The arrow gets its own list, separate from instantiatedQuestObjects, which
            // FinishQuest clears.
            List<GameObject> activeObjects = new List<GameObject>(instantiatedQuestObjects);
            questArrow.Enable(activeObjects);
        }

        private void CurrentQuest_InfoChanged()
        {
            if (currentQuest != null)
                questGUI.RefreshQuestInfo(currentQuest);
        }
    }
}

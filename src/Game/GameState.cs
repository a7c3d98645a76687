/*
 * Acts as the scene's hub for gameplay events and shared player state. Gameplay code calls its
 * methods (CharDied, TimeIsUp, GotCoin, AddScores and the like), and each method raises the
 * matching C# event for whatever screens or controllers subscribed. Awake publishes the object
 * through the static instance field and resets scores and the timer flag. StartTimer records
 * whether running out of time counts as a win or a death, and TimeIsUp reads that choice later.
 */
using System;
using Vallatra.Ad;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Skills;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Game {
    public class GameState : MonoBehaviour {
        [SerializeField]
        private GameMessage gameMessage;

        [SerializeField]
        private HUDController hud;

        public SkillController skillController;
        public FoodController foodController;
        public QuestController questController;
        public Player player;
        /// <summary>
        /// Set in Awake, so it holds the most recently awakened GameState and is not valid before
        /// that.
        /// </summary>
        public static GameState instance;

        public MalbersAnimations.AttackTrigger playerAttackTrigger1;
        public MalbersAnimations.AttackTrigger playerAttackTrigger2;

        public MalbersAnimations.AttackTrigger playerAttackTrigger3;

        /// <summary>
        /// When player died
        /// </summary>
        public event Action Dead;

        public event Action Win;

        /// <summary>
        /// When player lost quest
        /// </summary>
        public event Action Lose;

        /// <summary>
        /// Raised by AddScores with the multiplied amount, unlike LevelScoresChanged, which carries
        /// the running total from the Scores setter.
        /// </summary>
        public event Action<int> ScoresChanged;
        public event Action<int> LevelScoresChanged;
        public event Action<string> BotKill;

        public event Action CoinPicked;

        public event Action<string> ItemCollected;

        public event Action PointReached;

        public float scoresMultilplier;
        /// <summary>
        /// Defaults to false, so a timer that expires counts as a death unless StartTimer was asked
        /// otherwise.
        /// </summary>
        private bool whenTimeIsUpWin = false;

        public int Scores {
            get { return scores; }
            // Setting Scores, including the reset to 0 in Awake, always raises LevelScoresChanged
            // with the new total when it has listeners.
            set {
                scores = value;
                if (LevelScoresChanged != null)
                    LevelScoresChanged (scores);
            }
        }

        internal void LoseQuest () {
            if (Lose != null)
                Lose ();
        }

        Level currentLevel;

        [HideInInspector]
        public bool levelWithTimer;

        int scores;
        private SkillData.CharacterSkills playerSkill;

        /// <summary>
        /// Fetched from GameData on the first read and cached, so later changes apply to that same
        /// object.
        /// </summary>
        public SkillData.CharacterSkills PlayerSkills {
            get {
                if (playerSkill == null)
                    playerSkill = Singleton<GameData>.Instance.skillData.GetPlayerStats ();
                return playerSkill;
            }
        }

        /// <summary>
        /// Stores the win-or-die choice for TimeIsUp, then hands the countdown to the HUD.
        /// </summary>
        public void StartTimer (float time, bool whenTimeIsUpWin = false) {
            this.whenTimeIsUpWin = whenTimeIsUpWin;
            hud.StartTimer (time);
        }

        void Awake () {
            instance = this;
            Scores = 0;
            levelWithTimer = false;
        }
        void Start () {
            Singleton<HeyzapAd>.Instance.ShowInterstitial ();
        }

        /// <summary>
        /// Only one of the two events is raised, chosen by the flag StartTimer stored; if that
        /// event has no subscribers nothing happens.
        /// </summary>
        public void TimeIsUp () {
            if (!whenTimeIsUpWin && Dead != null)
                Dead ();
            if (whenTimeIsUpWin && Win != null)
                Win ();
        }
        public void GotItem (string item) {
            if (ItemCollected != null)
                ItemCollected (item);
        }
        public void PlayerReachedPoint () {
            if (PointReached != null)
                PointReached ();
        }
        public void GotCoin () {
            if (CoinPicked != null)
                CoinPicked ();
        }

        /// <summary>
        /// The parameter shadows the scores field and does not change Scores; it only reports a
        /// scaled amount. The cast truncates, so 10 points with a multiplier of 1.25 gives 12.5 and
        /// is sent as 12.
        /// </summary>
        public void AddScores (int scores) {
            if (ScoresChanged != null)
                ScoresChanged ((int) (scores * scoresMultilplier));
        }

        public void AddBotKilled (string killedBotName) {
            if (BotKill != null)
                BotKill (killedBotName);
        }

        /// <summary>
        /// An interstitial ad is requested before Dead is raised, so subscribers such as the
        /// game-over screen run after that call.
        /// </summary>
        public void CharDied () {
            Singleton<HeyzapAd>.Instance.ShowInterstitial ();
            if (Dead != null)
                Dead ();
        }
        public void LevelFinished () {
            if (Win != null)
                Win ();
        }

        /// <summary>
        /// Delegates to the Player's Health property; any limits on the value live there.
        /// </summary>
        internal void AddHealth (float amount) {
            player.Health += amount;
        }

        internal void AddXpToPlayer (int xp) {
            PlayerSkills.AddXp (xp);
        }
    }
}

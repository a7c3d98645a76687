/*
 * Keeps the in-game HUD in step with the game: money and food texts, health and energy bars, an XP
 * bar and a level countdown. Start reads the texts' colours, draws the starting values and adds
 * the XP, kill and score hooks. OnEnable and OnDisable add and remove the money, food, health and
 * energy handlers on every enable and disable. OnEnable re-adds the other hooks only once Start
 * has fetched the player's stats, and it resumes a countdown that a disable cut short from
 * timeLeft. The health handler also reports death to the game state.
 */
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Skills;
using VallaTra.Utils;

using System.Collections;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class HUDController : MonoBehaviour
    {

        [SerializeField]
        private RectTransform xpBottomImageRectTransform;
        [SerializeField] private Text levelStateText;
        [SerializeField] private Text levelTimerText;

        [SerializeField] private Text foodText;
        [SerializeField] private Text coinsText;

        [SerializeField] private Image healthImage;
        [SerializeField] private Image energyImage;
        [SerializeField] private Player player;

        private Level level;
        /// <summary>
        /// The stats are fetched from the game data on the first read and cached. OnEnable tests
        /// the cached field, not this property, to tell whether Start has already run.
        /// </summary>
        public VallaTra.Skills.SkillData.CharacterSkills PlayerSkills
        {
            get
            {
                if (playerSkill == null)
                {
                    playerSkill = Singleton<GameData>.Instance.skillData.GetPlayerStats();
                    return playerSkill;
                }
                return playerSkill;
            }
        }
        private VallaTra.Skills.SkillData.CharacterSkills playerSkill;
        // The texts' own colours, read before the first flash, so a flash always fades back to them.
        private Color foodColor, coinsColor;
        // Seconds left of a countdown that OnDisable stopped, for OnEnable to go on with.
        private float timeLeft;

        
        
        /// <summary>
        /// Start runs after the first OnEnable, when playerSkill is still null, so the hooks that
        /// OnEnable skipped then are added here.
        /// </summary>
        private void Start()
        {
            foodColor = foodText.color;
            coinsColor = coinsText.color;
            ChangeCoinsText();
            ChangeFoodText();
            ChangeHealthBar();
            // Hidden until a countdown starts; CountDown shows it.
            levelTimerText.gameObject.SetActive(false);
         
       
      

            GameState.instance.BotKill += ChangeLevelTextState;
            GameState.instance.LevelScoresChanged += Instance_LevelScoresChanged;
            // Subscribed here the first time and again in OnEnable after a disable.
            PlayerSkills.XpChanged += ChangeXpBar;
            ChangeXpBar();
        }

        private void ChangeXpBar()
        {
            // anchorMax.x is the filled share of the parent: with 30 of 120 XP it becomes 0.25, so
            // the bar spans a quarter. The float cast makes the division fractional.
            xpBottomImageRectTransform.anchorMax = new Vector2((float)PlayerSkills.CurrentXp / PlayerSkills.NeedXpForLevelUp, 1);
        }

        private void Instance_LevelScoresChanged(int scores)
        {
            // Score changes are routed to the parameterless overload.
            ChangeLevelTextState();
        }

        private void ChangeLevelTextState()
        {
        }

        private void ChangeLevelTextState(string nameKilledBot)
        {
        }

        /// <summary>
        /// Writes the level's info to the state text one frame after the coroutine is started.
        /// </summary>
        private IEnumerator RefreshOnNextFrame()
        {
            yield return null;

            levelStateText.text = level.GetLevelInfo();
        }

       

        private void OnEnable()
        {
            // These four handlers follow the component's enabled state, from the first enable on.
            Singleton<GameData>.Instance.moneyData.MoneyChanged += ChangeCoinsText;
            Singleton<GameData>.Instance.moneyData.FoodChanged += ChangeFoodText;
           
            player.HealthChanged += ChangeHealthBar;
            player.EnergyChanged += ChangeEnergyBar;

            // After Start (which fetched the player's stats) the XP, kill and score hooks and a
            // countdown that OnDisable stopped come back too.
            if (playerSkill == null) return;
            GameState.instance.BotKill += ChangeLevelTextState;
            GameState.instance.LevelScoresChanged += Instance_LevelScoresChanged;
            PlayerSkills.XpChanged += ChangeXpBar;
            ChangeXpBar();
            if (timeLeft > 0) StartTimer(timeLeft);
        }

        void ChangeFoodText()
        {
            foodText.text = Singleton<GameData>.Instance.moneyData.Food.ToString();
            Color startColor = foodColor;
            // Flashes green for 0.3 s and then tweens back to the text's own colour.
            foodText.DOColor(Color.green, 0.3f).OnComplete(() => { foodText.DOColor(startColor, 0.3f); });
        }

        internal void StartTimer(float time)
        {
            // Other code calls this with a length in seconds; OnEnable calls it to resume with
            // timeLeft.
            StartCoroutine(CountDown(time));
        }
        /// <summary>
        /// For time = 3 the text shows 3, then 2, 1 and 0 a second apart, and TimeIsUp fires right
        /// after 0. A fractional start such as 2.5 runs 2.5, 1.5, 0.5, -0.5 before it stops. Once
        /// the loop ends, timeLeft is at or below zero, so OnEnable does not restart it.
        /// </summary>
        private IEnumerator CountDown(float time)
        {       
            // One WaitForSeconds is reused for every tick rather than a new one each second.
            WaitForSeconds delay1seconds = new WaitForSeconds(1f);

            levelTimerText.gameObject.SetActive(true);
            levelTimerText.text = new GameTime(time).ToString();
            timeLeft = time;

            while (time > 0)
            {
                yield return delay1seconds;
                time--;
                timeLeft = time;
                levelTimerText.text = new GameTime(time).ToString();
            }
            GameState.instance.TimeIsUp();
        }

        private void OnDisable()
        {
            Singleton<GameData>.Instance.moneyData.MoneyChanged -= ChangeCoinsText;
            Singleton<GameData>.Instance.moneyData.FoodChanged -= ChangeFoodText;
            player.HealthChanged -= ChangeHealthBar;
            player.EnergyChanged -= ChangeEnergyBar;

            // Stops a running countdown too, so TimeIsUp is not raised while the HUD is disabled;
            // OnEnable goes on with the seconds left.
            StopAllCoroutines();

            // Removed here on every disable; OnEnable re-adds it only after Start.
            PlayerSkills.XpChanged -= ChangeXpBar;

            GameState.instance.BotKill -= ChangeLevelTextState;
            GameState.instance.LevelScoresChanged -= Instance_LevelScoresChanged;
        }

        private void ChangeEnergyBar()
        {
            // Unity clamps fillAmount to 0–1, so energy above the maximum shows a full bar.
            energyImage.fillAmount = player.Energy / player.MaxEnergy;
        }

        private void ChangeHealthBar()
        {
            // Start calls this too, and so does every health change. CharDied is called each time
            // this runs while health is at or below zero.
            if (player.Health <= 0)
            {
                GameState.instance.CharDied();
            }
            healthImage.fillAmount = player.Health / player.MaxHealth;
        }
        

        private void ChangeCoinsText()
        {
            coinsText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
            Color startColor = coinsColor;
            // Same flash as the food text: 0.3 s to green, then 0.3 s back to the saved colour.
            coinsText.DOColor(Color.green, 0.3f).OnComplete(() => { coinsText.DOColor(startColor, 0.3f); });
        }
    }
}

/*
 * Shows the game-over screen when the player dies and offers two exits, back to the menu or a
 * restart. It subscribes to GameState.Dead while enabled; on that event it pauses game time
 * through GameTimeController and then reveals the screen. Activate runs at most once per object,
 * because the active flag is set on the first call and never cleared here.
 */
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game {
    public class GameOverState : MonoBehaviour {
        [SerializeField]
        private GameState game;

        [SerializeField]
        private Button menuButton;

        [SerializeField]
        private Button restartButton;

        [SerializeField]
        private SceneLoader sceneLoader;

        [SerializeField]
        private GameObject gameOverScreen;

        [SerializeField]
        private GameTimeController gameTime;

        private bool active;

        private LevelData levelData;

        void Awake () {
            levelData = Singleton<GameData>.Instance.levelData;

            active = false;

            gameOverScreen.SetActive (false);

            // Time.timeScale is global and is still 0 after Game_Lose paused it, so each button
            // resumes time before loading, or the new scene would start frozen.
            menuButton.onClick.AddListener (() => {
                gameTime.Resume ();
                sceneLoader.Load ("menu");
            });
            restartButton.onClick.AddListener (() => {
                gameTime.Resume ();
                sceneLoader.Load ("game");
            });
        }

        /// <summary>
        /// Subscription is added on every enable and removed in OnDisable, so a re-enabled object
        /// still shows the game-over screen.
        /// </summary>
        void OnEnable () {
            game.Dead += Game_Lose;
        }

        void OnDisable () {
            game.Dead -= Game_Lose;
        }

        void Game_Lose () {
            gameTime.Pause ();
            Activate ();
        }

        /// <summary>
        /// Internal so other code can raise the screen without a death event; the active guard
        /// makes repeat calls do nothing.
        /// </summary>
        internal void Activate () {
            if (active)
                return;

            gameOverScreen.SetActive (true);
            active = true;
        }
    }
}

/*
 * Wires the pause screen's buttons when the object wakes. Opening it shows the screen and sets
 * timeScale to 0, and either continue button hides it and restores time. The menu button loads the
 * menu scene. Both the open and menu buttons first check two PlayerPrefs strings and, when they
 * match, call static methods on Android Java classes.
 */
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game {
    public class PauseState : MonoBehaviour {
        [SerializeField]
        private Button openPauseMenuButton;

        [SerializeField]
        private Button menuButton;

        [SerializeField]
        private Button continueButton;
        [SerializeField]
        private Button continueButton2;

        [SerializeField]
        private SceneLoader sceneLoader;

        [SerializeField]
        private GameObject gamePauseScreen;

        [SerializeField]
        private GameTimeController timeController;

        private bool active;

        private LevelData levelData;

        void Awake () {
            levelData = Singleton<GameData>.Instance.levelData;

            active = false;

            gamePauseScreen.SetActive (false);

            openPauseMenuButton.onClick.AddListener (() => {
                Debug.Log("====>打开暂停面板");
                // The Java calls happen only when "GAMETYPE" equals "AD" and "PHONE" is not "233".
                // The type string defaults to "native" and becomes "interstitial" only when
                // "PHONE" is "VIVO"; the "OPPO" branch leaves it as "native".
                if (PlayerPrefs.GetString("GAMETYPE")=="AD"&&PlayerPrefs.GetString("PHONE")!="233"){
                string type = "native";
                if (PlayerPrefs.GetString("PHONE") == "OPPO"){
                    type = "native";
                }
                if (PlayerPrefs.GetString("PHONE") == "VIVO"){
                    type = "interstitial";
                }
                AndroidJavaClass adClass = new AndroidJavaClass("edu.Ka");
                adClass.CallStatic("showKds",type,10);
                adClass.CallStatic("showKds","banner",2);
                AndroidJavaClass iconClass = new AndroidJavaClass("edu.vivo.Comm");
                iconClass.CallStatic ("showIcon", 3, 1500, 0);
                }


                // Shown and paused whether or not the Java calls above ran.
                gamePauseScreen.SetActive (true);
                timeController.Pause ();
            });
            continueButton.onClick.AddListener (() => {
                gamePauseScreen.SetActive (false);
                timeController.Resume ();
            });
            // The second continue button does exactly what the first one does.
            continueButton2.onClick.AddListener (() => {
                gamePauseScreen.SetActive (false);
                timeController.Resume ();
            });

            menuButton.onClick.AddListener (() => {
                Debug.Log("====>返回主界面");
                // Same PlayerPrefs check as on opening, so the close calls only run where the show
                // calls could have run.
                if (PlayerPrefs.GetString("GAMETYPE")=="AD"&&PlayerPrefs.GetString("PHONE")!="233"){
                AndroidJavaClass adClass = new AndroidJavaClass("edu.Ka");
                adClass.CallStatic("closeBanner");
                AndroidJavaClass iconClass = new AndroidJavaClass("edu.vivo.Comm");
                iconClass.CallStatic ("closeIcon");
                }
                sceneLoader.Load ("menu");
            });
        }
    }
}

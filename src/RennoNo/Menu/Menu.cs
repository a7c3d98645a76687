/*
 * Drives the main menu. Awake stores fixed values for two PlayerPrefs keys and, if no text object
 * is assigned, adds a white text line to the main menu canvas. Start resets the time scale and
 * wires the play and settings buttons. Play may call Android Java classes depending on the stored
 * keys, then loads the scene named "game" through SceneLoader.
 */
using VallaTra.Data.Levels;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace RennoNo.Menu
{
    public class Menu : MonoBehaviour
    {
        public Button playButton;

        public GameObject settingsObject;
        public Button settings;
        public Button closeSettings;
        public SceneLoader loader;

        public GameObject TextAdd;
        void Start()
        {
            // Lets the menu and its tweens run at normal speed whatever time scale was left
            // before.
            Time.timeScale = 1;
            playButton.onClick.AddListener(() =>
            {
                Debug.Log("====>开始按钮");
                if (PlayerPrefs.GetString("GAMETYPE") == "AD" && PlayerPrefs.GetString("PHONE") != "233") {

                    AndroidJavaClass bannerClass = new AndroidJavaClass("edu.Ka");
                    bannerClass.CallStatic("showKds", "banner", 2);

                    AndroidJavaClass iconClass = new AndroidJavaClass("edu.vivo.Comm");
                    iconClass.CallStatic("showIcon", 3, 1500, 0);
                }

                loader.Load("game");
            });
            settings.onClick.AddListener(() =>
            {
                Debug.Log("====>设置按钮");
                settingsObject.SetActive(true);
            });
            closeSettings.onClick.AddListener(() => settingsObject.SetActive(false));
        }

        void Awake()
        {

            // These keys are written on every Awake, so they hold these values whenever the menu
            // has loaded, before the play button and QuestGiver read them.
            PlayerPrefs.SetString("GAMETYPE", "ONLINE");
            PlayerPrefs.SetString("PHONE", "MEIZU");

            Debug.Log("====>deviceModel:" + SystemInfo.deviceModel);
            Debug.Log("====>deviceName:" + SystemInfo.deviceName);
            Debug.Log("====>deviceType:" + SystemInfo.deviceType);
            if (TextAdd == null)
            {
                // A template object with a Text component is created and then cloned under
                // Canvas/MainMenu, and the clone is kept in TextAdd. It sits 370 units above its
                // anchor in an 800x100 box.
                TextAdd = new GameObject("TextAdd", typeof(Text));
                TextAdd = GameObject.Instantiate(TextAdd,
                                                GameObject.Find("Canvas/MainMenu").transform);
                (TextAdd.transform as RectTransform).anchoredPosition = new Vector2(0f, 370f);
                (TextAdd.transform as RectTransform).sizeDelta = new Vector2(800, 100);
                TextAdd.GetComponent<Text>().text = "客服邮箱：support@studio.example";
                TextAdd.GetComponent<Text>().color = Color.white;
                TextAdd.GetComponent<Text>().fontSize = 50;
                TextAdd.GetComponent<Text>().font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            }
        }
    }
}

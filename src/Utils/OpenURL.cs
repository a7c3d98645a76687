/*
 * Keeps a "more games" button only when the stored PHONE preference equals one fixed value, and
 * otherwise deactivates itself. Clicking calls a static Android Java method and logs if that
 * fails.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Utils
{
    public class OpenURL : MonoBehaviour
    {
        public string url;

        public Button button;

        void Start()
        {
            Debug.Log("====>更多精彩");
            if (PlayerPrefs.GetString("PHONE") != "OPPO")
            {
                // Deactivating here does not end Start: the label and click listener below are
                // still set up.
                gameObject.SetActive(false);
            }
            if (transform.Find("Text (1)"))
            {
                transform.Find("Text (1)").GetComponent<Text>().text = "更多精彩";
            }
            button.onClick.AddListener(() =>
                {
                    Debug.Log("====>更多精彩");
                    // Any exception from creating the Java class or calling its method is caught
                    // and only logged.
                    try
                    {
                        AndroidJavaClass moreGamesClass = new AndroidJavaClass("com.ralvelio.MotoHillBikeRacing.AddMoreGame");
                        moreGamesClass.CallStatic("JumpLeisureSubject");
                    }
                    catch (Exception)
                    {
                        Debug.Log("====>没找到");
                    }
                }
            );
        }

        void OpenLink()
        {
            Application.OpenURL(url);
        }

        void ShowMoreGamesLabel()
        {
            if (transform.Find("Text (1)"))
            {
                transform.Find("Text (1)").GetComponent<Text>().text = "更多精彩";
            }
            Debug.Log("====>更多精彩");

        }
    }
}

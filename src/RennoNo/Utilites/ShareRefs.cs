/*
 * Holds share-link data for three social buttons. Start caches the application identifier, which
 * the VK and Facebook URL builders append to the Android store prefix, and then hides all three
 * buttons. SetUpButton wires a button to open a given URL.
 */
using UnityEngine;
using UnityEngine.UI;



namespace RennoNo.Utilites
{
    public class ShareRefs : MonoBehaviour
    {
        [Tooltip("Ссылка на приложение для iOS")]
        public string ios_identifier;

        [Tooltip("Заголовок приложения")]
        public string title;

        [Tooltip("Описание приложения")]
        public string description;

        [Header("Button refs")]
        public Button facebookButton;
        public Button vkButton;
        public Button twitterButton;


        private string bundle;
        private string privacyButtonURL;
        private const string IOS_URL_CONSTANT_PART = "https://itunes.apple.com/ru/app/id";
        private const string ANDROID_URL_CONSTANT_PART = "https://play.google.com/store/apps/details?id=";


        void Start()
        {
            // bundle must be set before either store-link builder runs, since each appends it to
            // the Android store prefix.
            bundle = Application.identifier;

            Debug.Log("====>推特、脸书、VKbtn关闭");
            twitterButton.gameObject.SetActive(false);
            facebookButton.gameObject.SetActive(false);
            vkButton.gameObject.SetActive(false);
        }

        private void SetUpButton(Button button, string url)
        {
            if (button != null)
            {
                // The lambda captures url, so each button opens the string it was given at setup
                // time; a null button is skipped.
                button.onClick.AddListener(() => { Application.OpenURL(url); });
            }
        }

        private string GetVkURL()
        {
            string concatenated = "http://vkontakte.ru/share.php?";
            // Example: bundle "a.b" gives the share query "url=" plus the store prefix and "a.b";
            // title and description are appended as is, only when non-empty.
            concatenated += "url=" + ANDROID_URL_CONSTANT_PART + bundle;
            if (!string.IsNullOrEmpty(title)) concatenated += "&title=" + title;
            if (!string.IsNullOrEmpty(description)) concatenated += "&description=" + description;
            return concatenated;
        }

        private string GetFacebookURL()
        {
            string url = "http://m.facebook.com/sharer.php?u=";
            url += ANDROID_URL_CONSTANT_PART + bundle;
            return url;
        }

        private string GetTwitterURL()
        {
            return "https://twitter.com/VallaTra";
        }
    }
}

/*
 * Shows a localized message panel and pauses game time through a GameTimeController; a click on
 * either close button hides the panel again. The show methods fill the texts, wire the buttons and
 * pause. The close path waits a frame, resumes time, hides the panel and raises MessageShown.
 * Sequence mode steps through an array of keys, rewiring both buttons at each step until the last
 * key, which closes like a single message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class GameMessage : MonoBehaviour
    {
        /// <summary>
        /// Raised after the panel has been hidden and time resumed, once for each close.
        /// </summary>
        public Action MessageShown;

        public GameObject messageObject;
        public Text messageText;
        public Text shortDescriptionText;
        public Button closeButton;
        public Button closeButton2;

        [SerializeField] private GameTimeController timeController;

        private void CloseButtonLogic()
        {
            StartCoroutine(Closing());
        }

        private System.Collections.IEnumerator Closing()
        {
            // The click listener returns at once; resuming, hiding and raising MessageShown all
            // happen on the next frame.
            yield return null;

            timeController.Resume();
            messageObject.SetActive(false);
            MessageShown?.Invoke();
        }

        public void ChangeShortMessagePosition(float height)
        {
            shortDescriptionText.rectTransform.anchoredPosition = new Vector2(shortDescriptionText.rectTransform.anchoredPosition.x, height);
        }

        internal void ShowWithPause(string messageKey, string shortDescripton)
        {
            shortDescriptionText.gameObject.SetActive(true);
            SetupButtons();

            messageText.text = Utils.Singleton<LocalizationService>.Instance.GetTextByKey(messageKey);

            // A null or empty short key clears the text instead of looking it up.
            if (!string.IsNullOrEmpty(shortDescripton))
            {
                shortDescriptionText.text = Utils.Singleton<LocalizationService>.Instance.GetTextByKey(shortDescripton);
            }
            else
            {
                shortDescriptionText.text = string.Empty;
            }

            messageObject.SetActive(true);
            timeController.Pause();
        }

        public void SetupButtons()
        {
            // Clearing first keeps each button at one close listener even when this is called
            // repeatedly.
            closeButton.onClick.RemoveAllListeners();
            closeButton2.onClick.RemoveAllListeners();

            closeButton.onClick.AddListener(CloseButtonLogic);
            closeButton2.onClick.AddListener(CloseButtonLogic);
        }

        public void InvokeCloseButton()
        {
            closeButton.onClick.Invoke();
        }

        internal void ShowSequenceWithPause(string[] description, string shortDescription, int startWithIndex = 0)
        {
            messageText.text = Utils.Singleton<LocalizationService>.Instance.GetTextByKey(description[startWithIndex]);

            // Unlike ShowWithPause, the short description here is shown as given, not looked up by
            // key.
            if (!string.IsNullOrEmpty(shortDescription))
            {
                shortDescriptionText.text = shortDescription;
            }
            else
            {
                shortDescriptionText.text = string.Empty;
            }

            messageObject.SetActive(true);

            // While keys remain, a click shows the next one; e.g. with three keys, indices 0 and 1
            // advance and index 2 closes. An index outside the array throws.
            if (startWithIndex < description.Length - 1)
            {
               closeButton.onClick.RemoveAllListeners();
               closeButton2.onClick.RemoveAllListeners();

                closeButton.onClick.AddListener(() => { ShowSequenceWithPause(description, shortDescription, startWithIndex += 1); });
                closeButton2.onClick.AddListener(() => { ShowSequenceWithPause(description, shortDescription, startWithIndex += 1); });
            }
            else
            {
                closeButton.onClick.RemoveAllListeners();
                closeButton2.onClick.RemoveAllListeners();

                closeButton.onClick.AddListener(CloseButtonLogic);
                closeButton2.onClick.AddListener(CloseButtonLogic);
            }

            timeController.Pause();
        }
    }
}

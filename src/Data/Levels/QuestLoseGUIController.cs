/*
 * Shows a lose window over paused game time, and the continue button resumes time and closes it.
 * Each Show sets the button's scale to zero and grows it to full size over one second after a
 * half-second delay. SetUpdate(true) runs that tween independently of Unity's time scale.
 */
using VallaTra.Game;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Data.Levels
{
    public class QuestLoseGUIController : MonoBehaviour
    {
        public GameTimeController gameTime;

        public GameObject loseGUIwindow;
        public Text loseText;
        public Button continueButton;

        void Start()
        {
            continueButton.onClick.AddListener(() => {
                gameTime.Resume();
                loseGUIwindow.SetActive(false);
            });
        }

        internal void Show(string message)
        {
            gameTime.Pause();
            loseGUIwindow.SetActive(true);
            loseText.text = message;
            continueButton.GetComponent<RectTransform>().localScale = Vector3.zero;
            continueButton.GetComponent<RectTransform>().DOScale(1, 1f).SetUpdate(true).SetDelay(0.5f);
        }
    }
}

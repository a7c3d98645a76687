/*
 * Lets the player cycle through Unity's quality levels with left and right buttons and keeps the
 * choice in PlayerPrefs. Start applies the stored index, or the engine's current level when none
 * is stored, and shows its localized name. Each click shifts the stored index by one;
 * SetQualityLevel wraps it into range, applies it, updates the label and returns the wrapped
 * value, which is then stored.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Settings
{
    public class GraphicSettingsController : MonoBehaviour
    {
        public int IndexCurrentQuality
        {
            get => PlayerPrefs.GetInt("indQual", QualitySettings.GetQualityLevel());
            set => PlayerPrefs.SetInt("indQual", value);
        }

        [SerializeField] private Button moveRightButton;
        [SerializeField] private Button moveLeftButton;
        [SerializeField] private Text textCurrentQuailty;

        private string[] namesQualitySettings;

        private void Start()
        {
            namesQualitySettings = QualitySettings.names;
            SetQualityLevel(IndexCurrentQuality);
            SetCurrentQualityText(IndexCurrentQuality);

            // The compound assignment first stores the unwrapped index, then the outer assignment
            // overwrites it with the wrapped one: with 6 levels at index 5, a right click stores
            // 6, wraps it to 0 and stores 0.
            moveRightButton.onClick.AddListener(() => IndexCurrentQuality = SetQualityLevel(IndexCurrentQuality += 1));
            moveLeftButton.onClick.AddListener(() => IndexCurrentQuality = SetQualityLevel(IndexCurrentQuality -= 1));
        }

        private int SetQualityLevel(int index)
        {
            // Wraps at both ends, so moving past the last name goes to 0 and moving below 0 goes
            // to the last index.
            if (index >= namesQualitySettings.Length)
                index = 0;
            else if (index < 0)
                index = namesQualitySettings.Length - 1;

            QualitySettings.SetQualityLevel(index);
            SetCurrentQualityText(index);
            return index;
        }

        private void SetCurrentQualityText(int index)
        {
            textCurrentQuailty.text = Singleton<LocalizationService>.Instance.GetTextByKey(namesQualitySettings[index]);
        }
    }
}

/*
 * Switches game sound on and off through a localized setting stored in PlayerPrefs. Start shows
 * and applies the stored state, and when that state is On it advances an EnumGenerator over
 * SoundState once. Both buttons call ChangeState, which stores the generator's next value, applies
 * it to the audio listener and updates the label, so left and right behave the same.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Settings
{
    public class SoundSettings : MonoBehaviour
    {
        private SoundState CurrentSoundState
        {
            // Parses the stored enum name back into a SoundState, falling back to On when nothing
            // is stored; the setter writes the enum's name.
            get =>
                (SoundState) System.Enum.Parse(typeof(SoundState),
                    PlayerPrefs.GetString("sndState", SoundState.On.ToString()));
            set => PlayerPrefs.SetString("sndState", value.ToString());
        }

        [SerializeField] private Button moveRightButton;
        [SerializeField] private Button moveLeftButton;
        [SerializeField] private Text textCurrentState;

        private EnumGenerator<SoundState> soundEnumerator;
        private SoundState currentSoundState;

        private void Start()
        {
            soundEnumerator = new EnumGenerator<SoundState>();
            SetStateText(CurrentSoundState);
            SetAudioSettings(CurrentSoundState);

            moveRightButton.onClick.AddListener(ChangeState);
            moveLeftButton.onClick.AddListener(ChangeState);
            if (CurrentSoundState == SoundState.On)
                soundEnumerator.GetNext();
        }

        private void SetStateText(SoundState currentSoundState)
        {
            textCurrentState.text = Singleton<LocalizationService>.Instance.GetTextByKey(currentSoundState.ToString());
        }

        private void ChangeState()
        {
            CurrentSoundState = soundEnumerator.GetNext();
            SetAudioSettings(CurrentSoundState);
            SetStateText(CurrentSoundState);
        }

        private void SetAudioSettings(SoundState state)
        {
            // Only On gives full volume; any other state mutes the global AudioListener.
            AudioListener.volume = state != SoundState.On ? 0 : 1;
        }
    }
}

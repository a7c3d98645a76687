/*
 * Runs the first-launch screen, where the player types a name and picks a sex before play starts.
 * Start returns at once unless the customization data still marks the first launch. Otherwise a
 * coroutine pauses game time, shows the menu and wires the input and buttons. Typed text and the
 * chosen sex go straight into the player's stats object. The start button either reports every
 * missing choice, or it clears the first-launch flag, saves, resumes time and starts the tutorial.
 */
using VallaTra.Data;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using VallaTra.Game;
using VallaTra.Skills;

namespace VallaTra.Menu.Customization
{
    public class CustomizationSexAndName : MonoBehaviour
    {
        [SerializeField]
        private Camera cameraAvatar;
        [SerializeField]
        private Tutorial tutorial;
        [SerializeField]
        private GameTimeController time;
        [SerializeField]
        private GameObject customizationMenu;
        [SerializeField]
        private InputField input;
        [SerializeField]
        private Button male;
        [SerializeField]
        private Button female;
        [SerializeField]
        private Button startGame;
        [SerializeField]
        private GUITextFadeOut textMessage;

        private CustomizationData dataCustomization;
        private SkillData skillData;
        private SkillData.CharacterSkills playerInfo;

        private bool sexChosen;
        void Start()
        {
            Debug.Log("====>UI适配");
            // The header is moved on every start, even when the first-launch screen is skipped.
            base.transform.Find("NameAndSexMenu/HeaderBack").transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 400);

            dataCustomization = Singleton<GameData>.Instance.customiztionData;
            skillData = Singleton<GameData>.Instance.skillData;
            playerInfo = skillData.GetPlayerStats();

            if (!dataCustomization.firstLaunch)
                return;

            StartCoroutine(StartMenu());
        }

        IEnumerator StartMenu()
        {
            // Waiting one frame defers pausing and showing the menu until after this frame's Start
            // calls.
            yield return null;
            time.Pause();
            input.caretBlinkRate = 0.5f;
            customizationMenu.SetActive(true);
            cameraAvatar.enabled = true;
            sexChosen = false;

            input.characterLimit = 25;
            // Each edit writes the whole field text into the player's name, so no separate confirm
            // step is needed.
            input.onValueChanged.AddListener(typedName => playerInfo.Name = typedName);

            male.onClick.AddListener(() =>
            {
                sexChosen = true;
                playerInfo.gender = SkillData.Gender.Male;
                Color maleColor = male.gameObject.GetComponent<Image>().color;
                // The chosen button is drawn fully opaque and the other at half alpha.
                male.gameObject.GetComponent<Image>().color = new Color(maleColor.r, maleColor.g, maleColor.b, 1f);
                Color femaleColor = female.gameObject.GetComponent<Image>().color;
                female.gameObject.GetComponent<Image>().color = new Color(femaleColor.r, femaleColor.g, femaleColor.b, 0.5f);
            });
            female.onClick.AddListener(() =>
            {
                sexChosen = true;
                playerInfo.gender = SkillData.Gender.Female;
                Color maleColor = male.gameObject.GetComponent<Image>().color;
                male.gameObject.GetComponent<Image>().color = new Color(maleColor.r, maleColor.g, maleColor.b, 0.5f);
                Color femaleColor = female.gameObject.GetComponent<Image>().color;
                female.gameObject.GetComponent<Image>().color = new Color(femaleColor.r, femaleColor.g, femaleColor.b, 1f);
            });

            startGame.onClick.AddListener(() =>
            {
                string message = string.Empty;
                bool nameIsValid = ValidateShortName();
                if (!nameIsValid)
                {
                    message += Singleton<LocalizationService>.Instance.GetTextByKey("charNameTooShort");
                }

                bool sexIsChosen = ValidateSex();
                if (!sexIsChosen)
                {
                    // If both checks fail, the second text is appended to the first. If only the
                    // sex is missing, a standalone text is used instead.
                    if (message != string.Empty)
                        message += Singleton<LocalizationService>.Instance.GetTextByKey("alsoNeedToChooseSex");
                    else
                        message += Singleton<LocalizationService>.Instance.GetTextByKey("chooseMaleFemale");
                }

                if (nameIsValid && sexIsChosen)
                {
                    time.Resume();

                    customizationMenu.SetActive(false);

                    dataCustomization.firstLaunch = false;
                    cameraAvatar.enabled = false;

                    // Saving after clearing firstLaunch stores that flag, which makes Start return
                    // early on later launches.
                    Singleton<GameData>.Instance.saveData.Save();

                    tutorial.StartTutorial();
                }
                else
                {
                    textMessage.WriteRealtime(message);
                }
            });

        }

        private bool ValidateSex()
        {
            return sexChosen;
        }
        private bool ValidateShortName()
        {
            // A name needs at least two characters; a single character fails.
            return playerInfo.Name.Length > 1;
        }
    }
}

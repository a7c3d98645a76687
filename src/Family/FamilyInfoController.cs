/*
 * Runs the family panel. Opening it shows the panel, pauses game time, builds one FamilyElement
 * row per stored character and scales the panel in from zero; closing it hides the panel and
 * resumes time. Rows call back here to refresh, make a baby, open the skin picker or show error
 * text. The button listeners and the data references are both set in Start.
 */
using System.Collections.Generic;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Family
{
    public class FamilyInfoController : MonoBehaviour
    {
        [SerializeField] private RectTransform rectFamily;
        [SerializeField] private GUITextFadeOut textMessage;
        [SerializeField] FamilyController familyController;
        [SerializeField] private GameObject familyElementPrefab;
        [SerializeField] private GameObject familyGameobject;
        [SerializeField] private Transform container;
        [SerializeField] private Button openButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private GameTimeController time;
        [Space]
        [SerializeField] private FamilyChangeSkinMenu changeSkinMenu;
        [SerializeField] private Button closeChangeSkinMenu;
        [SerializeField] private GameObject familyChangeSkinObj;
        private static SaveData saveData;
        private SkillData data;
        /// <summary>
        /// Rows currently instantiated, kept so the next rebuild can destroy them.
        /// </summary>
        private List<GameObject> familyElements;

        private void Start()
        {
            openButton.onClick.AddListener(() =>
            {
                Debug.Log("====>家庭按钮");
                // When the stored GAMETYPE is "AD" and PHONE is not the excluded value, static
                // methods on Android Java classes are called before the panel opens. Their type
                // argument is chosen from the PHONE value and defaults to "native".
                if(PlayerPrefs.GetString("GAMETYPE") =="AD" && PlayerPrefs.GetString("PHONE") != "233")
                {
                    string type = "native";
                    if (PlayerPrefs.GetString("PHONE") == "OPPO")
                        type = "native";
                    if (PlayerPrefs.GetString("PHONE") == "VIVO")
                        type = "interstitial";

                    AndroidJavaClass adClass = new AndroidJavaClass("edu.Ka");
                    adClass.CallStatic("showKds", type,6);
                    adClass.CallStatic("showKds", "banner", 2);
                    AndroidJavaClass iconClass = new AndroidJavaClass("edu.vivo.Comm");
                    iconClass.CallStatic("showIcon", 3, 1500, 0);
                }

                familyGameobject.SetActive(true);
                FillContainerWithData();
                time.Pause();
                textMessage.Reset();
                // Scales the panel from zero to full size over half a second. SetUpdate(true)
                // makes the tween ignore Time.timeScale, so it still plays while game time is
                // paused.
                rectFamily.localScale = Vector3.zero;
                rectFamily.DOScale(1, 0.5f).SetUpdate(true);
            });
            closeButton.onClick.AddListener(() =>
            {
                familyGameobject.SetActive(false);
                time.Resume();
            });
            data = GameData.Instance.skillData;
            saveData = GameData.Instance.saveData;
            familyElements = new List<GameObject>();
            // Closing the skin picker rebuilds the rows so the new skin shows.
            closeChangeSkinMenu.onClick.AddListener(() => {
                familyChangeSkinObj.SetActive(false);
                FillContainerWithData();
            });
        }

        internal void ChangeSkinFor(SkillData.CharacterSkills character)
        {
            familyChangeSkinObj.SetActive(true);
            changeSkinMenu.OpenFor(character);
        }

        /// <summary>
        /// Does nothing while the panel is hidden; the open handler activates the panel before
        /// calling this. Old rows are destroyed (Destroy takes effect at frame end), then a fresh
        /// row is created and set up for each character in list order.
        /// </summary>
        public void FillContainerWithData(){
            if(!familyGameobject.activeInHierarchy)
                return;
            for (int i = 0; i < familyElements.Count; i++)
            {
                Destroy(familyElements[i]);
            }
            familyElements.Clear();
            foreach (var character in data.characters)
            {
                GameObject element = Instantiate(familyElementPrefab, container, false);
                familyElements.Add(element);
                element.GetComponent<FamilyElement>().Setup(this, character);
            }
        }

        internal void Refresh()
        {
            FillContainerWithData();
        }

        internal void MakeBaby()
        {
            familyController.MakeBaby();
        }

        /// <summary>
        /// Only the message is shown; the character and the rejected name are not used.
        /// </summary>
        internal void ErrorChangingName(SkillData.CharacterSkills character, string s, string errMessage)
        {
            textMessage.WriteRealtime(errMessage);
        }

        /// <summary>
        /// Picks the text for the level the next child needs. For example, 1 child at level 4 gives
        /// the level-6 text prefixed with the player's name. Four or more children, or any case not
        /// matched above, gives the generic cannot-have-children text.
        /// </summary>
        internal void ErrorMakingBaby(int childCount, int playerLvl)
        {
            SkillData.CharacterSkills playerSkills = GameData.Instance.skillData.GetPlayerStats();
            string message = string.Empty;
            if (childCount == 0 && playerLvl < 3)
            {
                message = playerSkills.Name + " " + Singleton<LocalizationService>.Instance.GetTextByKey("familyMustBeAtLvl3");
            }
            else if (childCount == 1 && playerLvl < 6)
            {
                message = playerSkills.Name + " " + Singleton<LocalizationService>.Instance.GetTextByKey("familyMustBeAtLvl6");
            }
            else if (childCount == 2 && playerLvl < 10)
            {
                message = playerSkills.Name + " " + Singleton<LocalizationService>.Instance.GetTextByKey("familyMustBeAtLvl10");
            }
            else if (childCount == 3 && playerLvl < 20)
            {
                message = playerSkills.Name + " " + Singleton<LocalizationService>.Instance.GetTextByKey("familyMustBeAtLvl20");
            } else if(childCount >= 4)
            {
                message = Singleton<LocalizationService>.Instance.GetTextByKey("familyCantHaveChildrenNow");
            } else {
                message = Singleton<LocalizationService>.Instance.GetTextByKey("familyCantHaveChildrenNow");
            }
            textMessage.WriteRealtime(message);
        }
    }
}

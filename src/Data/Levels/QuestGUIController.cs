/*
 * Holds the quest UI. It pauses game time to show a proposal window with the level's localized
 * description and a snapshot from the giver's camera. Accepting calls QuestController.StartQuest
 * and resumes time, while cancelling only resumes time. Results hide the mission text: losses show
 * the lose message where needed and call FinishQuest, and a win is handed to the GameStateFinish
 * menu.
 */
using VallaTra.Game;
using VallaTra.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Data.Levels
{
    public class QuestGUIController : MonoBehaviour
    {
        [SerializeField]
        private Text missionText;
        [SerializeField]
        private GameTimeController timeController;

        [Header("Propose quest")]
        [SerializeField]
        private GameObject questProposalWindow;
        [SerializeField]
        private Text questText;
        [SerializeField]
        private Button acceptButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private RawImage giverAvatar;

        [Header("Lose window")]
        [SerializeField]
        private QuestLoseGUIController loseGUIController;

        [Space]
        [SerializeField] private GameStateFinish winMenu;
        

        void Start()
        {
            missionText.enabled = false;
        }

        public void ProposeToCompleteQuest(QuestController questController, Level quest, Camera avatarCamera)
        {
            timeController.Pause();

            questProposalWindow.SetActive(true);
            questText.text = Singleton<LocalizationService>.Instance.GetTextByKey(quest.description);
            // The last proposal's avatar is made here too; it is destroyed before the new one.
            Destroy(giverAvatar.texture);
            giverAvatar.texture = SetupAvatar(avatarCamera);
            // Listeners are replaced on each proposal so the buttons capture only the latest
            // controller and quest. Without this, one click would also start every earlier
            // proposal.
            acceptButton.onClick.RemoveAllListeners();
            acceptButton.onClick.AddListener(() =>
            {
                StartQuest(questController, quest);
                questProposalWindow.SetActive(false);
                timeController.Resume();
            });
            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(() =>
            {
                questProposalWindow.SetActive(false);
                timeController.Resume();
            });
        }

        internal void LoseMessage(QuestController questController, Level currentQuest)
        {
            loseGUIController.Show(currentQuest.GetLoseMessage());
            missionText.enabled = false;
            questController.FinishQuest();
        }

        /// <summary>
        /// Renders the camera once into a temporary 256x256 render texture with a 24-bit depth
        /// buffer, then copies it with ReadPixels into an ARGB32 texture and destroys the render
        /// texture. ReadPixels reads from RenderTexture.active, so rt must be active at that call.
        /// The camera is left disabled afterwards so it does not keep rendering.
        /// </summary>
        private Texture2D SetupAvatar(Camera camera)
        {
            int width = 256;
            int height = 256;

            camera.enabled = true;
            RenderTexture rt = new RenderTexture(width, height, 24);
            camera.targetTexture = rt;
            Texture2D avatar = new Texture2D(width, height, TextureFormat.ARGB32, false);
            camera.Render();
            RenderTexture.active = rt;
            avatar.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);

            camera.enabled = false;
            // Apply uploads the read pixels so the RawImage can show them.
            avatar.Apply();
            return avatar;
        }

        /// <summary>
        /// On this path no lose window is shown, unlike LoseMessage.
        /// </summary>
        internal void Lose(QuestController questController, Level currentQuest)
        {
            missionText.enabled = false;
            questController.FinishQuest();
        }

        internal void Win(QuestController questController, Level currentQuest)
        {
            missionText.enabled = false;
            winMenu.Win(questController, currentQuest);
        }

        private void StartQuest(QuestController questController, Level quest)
        {
            questController.StartQuest(quest);
            missionText.enabled = true;
        }

        internal void RefreshQuestInfo(Level currentQuest)
        {
            missionText.text = currentQuest.GetLevelInfo();
        }
    }
}

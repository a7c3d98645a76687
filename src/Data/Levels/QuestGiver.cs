/*
 * Marks a quest-giver spot. A collider whose tag contains "Player" entering the trigger asks the
 * QuestController for a proposal and turns the giver model toward the player. The Active property
 * switches the trigger, billboard and both glow effects together, and QuestController uses it to
 * hide givers during a quest. The glows play only while the giver is visible and Active.
 */
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestGiver : MonoBehaviour
    {
        public Camera giverCamera;

        [SerializeField]
        private Collider questGiverTrigger;
        [SerializeField]
        private GameObject billBoard;
        [SerializeField]
        private ParticleSystem glowFxParticles;
        [SerializeField]
        private ParticleSystem glowFxParticles2;
        [SerializeField]
        private Transform giverGuyTransform;

        private QuestController questController;

        private const string PLAYER_TAG = "Player";

        private bool active;
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
                ChangeActiveStatus(active);
            }
        }

        private void ChangeActiveStatus(bool status)
        {
            questGiverTrigger.enabled = status;
            billBoard.SetActive(status);
            glowFxParticles.gameObject.SetActive(status);
            glowFxParticles2.gameObject.SetActive(status);
        }

        private void Start()
        {
            Active = true;
            // GameState.instance.questController must already be set when this Start runs.
            questController = GameState.instance.questController;
        }

        private void OnBecameVisible()
        {
            // Becoming visible restarts the glows only when Active, while becoming invisible stops
            // them regardless.
            if (!glowFxParticles.isPlaying && Active)
            {
                glowFxParticles.Play();
            }
            if (!glowFxParticles2.isPlaying && Active)
            {
                glowFxParticles2.Play();
            }
        }

        private void OnBecameInvisible()
        {
            glowFxParticles.Stop();
            glowFxParticles2.Stop();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains(PLAYER_TAG))
            {
                Debug.Log("====>打开探索");
                // Depending on two stored PlayerPrefs values, a static method of an Android Java
                // class is called before the proposal. The type string is "interstitial" for one
                // PHONE value and "native" otherwise.
                if (PlayerPrefs.GetString("GAMETYPE") == "AD" && PlayerPrefs.GetString("PHONE") != "233") {
                    string type = "native";
                    if (PlayerPrefs.GetString("PHONE") == "OPPO")
                        type = "native";
                    if (PlayerPrefs.GetString("PHONE") == "VIVO")
                        type = "interstitial";

                    AndroidJavaClass adClass = new AndroidJavaClass("edu.Ka");
                    adClass.CallStatic("showKds", type, 5);
                }
                    

                questController.PlayerNearQuestGiver(this);
                giverGuyTransform.LookAt(GameState.instance.player.transform);
                // Keeps only the yaw from LookAt so the model turns toward the player without
                // tilting.
                giverGuyTransform.rotation = Quaternion.Euler(0, giverGuyTransform.rotation.eulerAngles.y, 0);
            }
        }
    }
}

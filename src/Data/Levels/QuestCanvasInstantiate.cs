/*
 * A world-space button that gives the player an item, plays a sound and can spawn a prefab on the
 * ground near the player. Start sets the localized label, installs the click handler and hides the
 * canvas. QuestOnTriggerActivateObject then shows the canvas while the player stands in its
 * trigger.
 */
using VallaTra.Game;
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Ray = UnityEngine.Ray;

namespace VallaTra.Data.Levels
{
    public class QuestCanvasInstantiate : MonoBehaviour
    {
        public string soundOnInstantiate;
        public LayerMask mask;
        public string itemName;
        public string localizationText;
        public GameObject instantiateObj;
        public Button button;
        public Text buttonText;

        private Transform player;

        private void Start()
        {
            buttonText.text = Singleton<LocalizationService>.Instance.GetTextByKey(localizationText);
            player = GameState.instance.player.transform;
            // Clears every earlier listener, including any set in the inspector, so that a click
            // runs only this handler.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                var hitInfo = new RaycastHit();
                // Sample point: 1 unit ahead of the player, a random -1 to 1 units sideways and
                // 0.2 down. The ray starts 2 units above it (1.8 above the player's height) and
                // searches 20 units down against mask.
                var position = player.position + player.forward + player.right * Random.Range(-1f,1f) - Vector3.up * 0.2f;
                Physics.Raycast(new Ray(position + Vector3.up * 2, -Vector3.up), out hitInfo, 20, mask);
                // With a prefab, the item is granted only when the ray hits something. Without a
                // prefab, it is granted whether or not the ray hits.
                if (hitInfo.collider != null) // if we hit ground or other objects with instantiateObj
                {
                    if(instantiateObj != null) // spawn object
                    {
                        // The spawned object gets a random yaw between 0 and 180 degrees.
                        Instantiate(instantiateObj, hitInfo.point, Quaternion.Euler(0, Random.Range(0f,180f) ,0));
                    }
                    GameState.instance.GotItem(itemName);
                    SoundController.Instance.Play(soundOnInstantiate);
                }
                else if (instantiateObj == null) // if we do not hit anything with instantiateObj
                {
                    GameState.instance.GotItem(itemName);
                    SoundController.Instance.Play(soundOnInstantiate);
                }
            });
            // Start runs only if the object begins active, so the canvas has to start enabled for
            // its label and listener to be set up.
            ActivateCanvas(false);
        }

        public void ActivateCanvas(bool activate)
        {
            gameObject.SetActive(activate);
        }
    }
}

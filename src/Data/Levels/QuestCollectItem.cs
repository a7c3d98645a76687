/*
 * A pickup trigger. When a collider whose tag contains Player enters, it turns off its arrow
 * target, shows a +1 popup, records the item in GameState, plays a sound and deactivates itself.
 */
using VallaTra.Data.Levels;
using VallaTra.Game;
using VallaTra.Sound;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestCollectItem : MonoBehaviour
    {
        [SerializeField] private string itemName;
        [SerializeField] private string soundOnCollect;

        [SerializeField] private Color popupColor;

        private PopupController popupController;

        private void Start()
        {
            // Finds the PopupController once in Start, so the scene needs one present before any
            // pickup happens.
            popupController = FindObjectOfType<PopupController>();
        }

        private void OnTriggerEnter(Collider other)
        {
            // Uses Contains, so any tag that includes the text Player matches, not only an exact
            // Player tag.
            if (other.tag.Contains("Player"))
            {
                var arrowTarget = GetComponent<IArrowTarget>();
                if(arrowTarget != null)
                {
                    arrowTarget.IsActive = false;
                }
                    
                popupController.Show(transform.position, "+1", popupColor, 2, 0);
                
                GameState.instance.GotItem(itemName);
                SoundController.Instance.Play(soundOnCollect);

                // Deactivating the object ends further trigger events, so each pickup counts once
                // per activation.
                gameObject.SetActive(false);
            }
        }
    }
}

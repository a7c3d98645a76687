/*
 * A one-use pickup. When a collider whose tag contains "Player" enters, it fills the player's
 * energy to MaxEnergy, shows a localized popup four units ahead of the player, plays a sound and
 * deactivates itself so it cannot fire again until re-enabled.
 */
using VallaTra.Game;
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class RestoreEnergy : MonoBehaviour
    {
        private const string PLAYER_TAG = "Player";
        PopupController popup;

        void Start()
        {
            popup = FindObjectOfType<PopupController>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains(PLAYER_TAG))
            {
                GameState.instance.player.Energy = GameState.instance.player.MaxEnergy;
                Transform player = GameState.instance.player.transform;
                popup.Show(player.position + player.forward * 4f, Singleton<LocalizationService>.Instance.GetTextByKey("energyFill"), Color.cyan, 2f, 0.7f);
                SoundController.Instance.Play("chpok", 1f, 1f);
                gameObject.SetActive(false);
            }
        }
    }
}

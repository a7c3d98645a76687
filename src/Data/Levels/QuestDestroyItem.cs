/*
 * An item that gets knocked away when a collider whose tag contains Destroyer touches it. On the
 * first such contact it counts as a collected item in GameState, plays a sound, may show a popup,
 * gains a Rigidbody with an impulse and hides itself 3 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using VallaTra.Data.Levels;
using VallaTra.Game;
using VallaTra.Sound;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestDestroyItem : MonoBehaviour
    {
        [SerializeField] private string itemName;
        [SerializeField] private string soundOnCollect;

        [SerializeField] private Color popupColor;

        private PopupController popupController;

        private bool destroyed;

        [SerializeField] private bool showPopup = true;

        private void Start()
        {
            popupController = FindObjectOfType<PopupController>();
            destroyed = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Destroyer"))
            {
                // Start sets this to false only once, so after the first hit this instance never
                // counts the item again, even if it is re-enabled.
                if (destroyed) { return; }
                var arrowTarget = GetComponent<IArrowTarget>();
                if (arrowTarget != null)
                {
                    arrowTarget.IsActive = false;
                }
                if(showPopup)
                {
                    popupController.Show(transform.position, "+1", popupColor, 2, 0);
                }
                GameState.instance.GotItem(itemName);
                SoundController.Instance.Play(soundOnCollect);

                Rigidbody rb = gameObject.AddComponent<Rigidbody>();
                // Impulse of 20 toward a point 2 units above the destroyer. Example: a destroyer 2
                // units away at the same height gives the direction (2, 2) normalized, a push at
                // 45 degrees up toward it.
                rb.AddForce(((other.transform.position + Vector3.up * 2) - transform.position).normalized * 20, ForceMode.Impulse);
                destroyed = true;
                StartCoroutine(HideAfterDelay(3, rb));
            }
        }

        private IEnumerator HideAfterDelay(float delay, Rigidbody rb)
        {
            yield return new WaitForSeconds(delay);
            // The object is hidden only if the Rigidbody added on impact still exists.
            if(rb != null)
            {
                gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            // Disabling the object cancels a pending hide.
            StopAllCoroutines();
        }
    }
}

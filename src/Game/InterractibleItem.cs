/*
 * Base for pooled pickups. The first collider whose tag contains "Player" runs the subclass's
 * Interract once, and the item then goes back to the pool through its controller. used is reset
 * when the item is enabled again.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public abstract class InterractibleItem : MonoBehaviour
    {
        public ItemController itemController;

        private const string TAG = "Player";
        private bool used;
        protected abstract void Interract();
       

        private void OnEnable()
        {
            used = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains(TAG))
            {
                if (!used)
                {
                    // Set before Interract so a second overlap in the same moment cannot collect
                    // the item twice.
                    used = true;
                    Interract();
                    itemController.ReturnInPull(gameObject);
                }
            }
        }
    }
}

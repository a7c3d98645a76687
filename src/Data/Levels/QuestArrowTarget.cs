/*
 * Two arrow-target components that hand out their own transform and an arrow distance set in the
 * inspector (7 by default). They differ only in where IsActive comes from: ActiveArrowTarget
 * follows the GameObject, while DefaultArrowTarget keeps its own flag.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class ActiveArrowTarget : MonoBehaviour, IArrowTarget
    {
        [SerializeField] private float distanceDrawArrow = 7f;

        /// <summary>
        /// Writes are dropped. The target counts as active exactly while its GameObject is active
        /// in the hierarchy.
        /// </summary>
        public bool IsActive { get => this.gameObject.activeInHierarchy; set { } }

        public float DistDrawArrow => distanceDrawArrow;

        public Transform GetTransform()
        {
            return transform;
        }
    }

    public class DefaultArrowTarget : MonoBehaviour, IArrowTarget
    {
        [SerializeField] private float distanceDrawArrow = 7f;

       /// <summary>
       /// Starts true and changes only when a caller sets IsActive; it does not follow the
       /// GameObject's active state.
       /// </summary>
       private bool isActive = true;

        public bool IsActive { get => isActive; set => isActive = value; }

        public float DistDrawArrow => distanceDrawArrow;

        public Transform GetTransform()
        {
            return transform;
        }
    }
}

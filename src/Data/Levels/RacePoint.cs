/*
 * A race checkpoint that serves as an arrow target. It is active while its GameObject is, has a
 * fixed arrow distance of 5, and tells its RaceQuest when a collider whose tag contains Player
 * enters.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class RacePoint : MonoBehaviour, IArrowTarget
    {
        private RaceQuest raceQuest;

        /// <summary>
        /// Writes are ignored; the active state follows the GameObject.
        /// </summary>
        public bool IsActive { get => gameObject.activeInHierarchy; set { }}

        public float DistDrawArrow => 5f;

        private const string PLAYER_TAG = "Player";
        private const string CONTESTANT_TAG = "Contestant";

        /// <summary>
        /// Has to be called before the player can enter the trigger, because raceQuest is used
        /// there without a check.
        /// </summary>
        public void Initialize(RaceQuest raceQuest)
        {
            this.raceQuest = raceQuest;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains(PLAYER_TAG))
            {
                raceQuest.PlayerEnter(this);
            }
        }

        public Transform GetTransform()
        {
            return this.transform;
        }
    }
}

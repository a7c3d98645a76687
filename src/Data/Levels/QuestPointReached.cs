/*
 * Reports to GameState each time a collider whose tag contains Player enters this trigger.
 */
using UnityEngine;
using VallaTra.Game;

namespace VallaTra.Data.Levels
{
    public class QuestPointReached : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Player"))
            {
                GameState.instance.PlayerReachedPoint();
            }
        }
    }
}

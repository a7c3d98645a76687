/*
 * Calls GameState.LevelFinished each time a collider whose tag contains Player enters this
 * trigger; entering again calls it again.
 */
using VallaTra.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VallaTra.Data.Levels
{
    public class QuestFinish : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Player"))
            {

                GameState.instance.LevelFinished();
            }
        }
    }
}

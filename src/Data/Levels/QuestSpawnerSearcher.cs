/*
 * On each enable, points this object's AnimalBotBase spawner at the first BotController found in
 * the scene.
 */
using VallaTra.Game;
using MalbersAnimations;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestSpawnerSearcher : MonoBehaviour
    {
        private void OnEnable()
        {
            GetComponent<AnimalBotBase>().spawner = FindObjectOfType<BotController>();
        }
    }
}

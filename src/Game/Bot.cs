/*
 * Holds a bot's Spawner reference, marked ReadOnly.
 */
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Game
{
    public class Bot : MonoBehaviour
    {
        [ReadOnly]
        public Spawner spawner;
    }
}

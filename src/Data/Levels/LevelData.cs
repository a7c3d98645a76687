/*
 * Ordered list of level assets, exposed by index and count; LevelSaveData stores start counts by
 * this same index.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Data", menuName = "Data/Level Data", order = 4)]
    public class LevelData : ScriptableObject
    {
        public Level[] levels;

        public Level this[int index] => levels[index];

        public int Count => levels.Length;
    }
}

/*
 * Saves and restores each level's startedTimes by its index in GameData's LevelData: Save copies
 * the counts into startedLevels, Load writes them back, and LoadDefault zeroes them.
 */
using System;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [Serializable]
    public class LevelSaveData : ISavable
    {
        int[] startedLevels;

        /// <summary>
        /// Read from the GameData singleton on each access.
        /// </summary>
        public LevelData Data
        {
            get
            {
                return Singleton<GameData>.Instance.levelData;
            }
        }

        public void Load()
        {
            // Levels added after the save was written, or a save with no array, start at 0.
            for (int i = 0; i < Data.Count; i++)
            {
                Data[i].startedTimes = startedLevels != null && i < startedLevels.Length ? startedLevels[i] : 0;
            }
        }

        public void LoadDefault()
        {
            for (int i = 0; i < Data.Count; i++)
            {
                Data[i].startedTimes = 0;
            }
        }

        public void Save()
        {
            // A fresh array sized to the current level count; reordering levels makes saved counts
            // land on other levels.
            startedLevels = new int[Data.Count];
            for (int i = 0; i < Data.Count; i++)
            {
                startedLevels[i] = Data[i].startedTimes;
            }
        }
    }
}

/*
 * Stores upgrade levels as a plain int array. Save copies each upgrade's current level from the
 * shared UpgradeData asset into the array. Load writes the levels back by index, and LoadDefault
 * resets every level to 0.
 */
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data
{
    [System.Serializable]
    public class UpgradeSaveData : ISavable
    {
        /// <summary>
        /// Levels by index in the UpgradeData asset. Upgrades added after the save was written load
        /// at level 0.
        /// </summary>
        int[] currentUpgradeLevel;

        public UpgradeData Data => Singleton<GameData>.Instance.upgradeData;

        /// <summary>
        /// Saved entries past Data.Count are ignored. The array must already be non-null, filled by
        /// Save or by deserialization, or the Length check throws.
        /// </summary>
        public void Load()
        {
            for (var i = 0; i < Data.Count; i++)
            {
                Data[i].CurrentUpgradeLevel = i < currentUpgradeLevel.Length ? currentUpgradeLevel[i] : 0;
            }
        }

        public void LoadDefault()
        {
            for (var i = 0; i < Data.Count; i++)
            {
                Data[i].CurrentUpgradeLevel = 0;
            }
        }

        public void Save()
        {
            // A fresh array sized to the asset, so a shrunken asset also shrinks the save.
            currentUpgradeLevel = new int[Data.Count];
            for (var i = 0; i < Data.Count; i++)
            {
                currentUpgradeLevel[i] = Data[i].CurrentUpgradeLevel;
            }
        }
    }
}

/*
 * Copies customization progress between the shared CustomizationData in GameData and this object's
 * private fields. Save reads the first-launch and tutorial flags, the bought flags of every skin
 * and hat, the baby-bought flags of every skin, and the selected skin and hat indexes out of Data.
 * Load writes them back. LoadDefault builds a starting state in both places: only the first skin,
 * baby skin and hat are owned, and both indexes are zero. All three methods read or write the item
 * arrays inside Data, so GameData must already hold its skins and hats.
 */
using UnityEngine;
using VallaTra.Utils;

namespace VallaTra.Data
{
    [System.Serializable]
    public class CustomizationSaveData : ISavable
    {
        bool firstLaunch;
        bool showTutorial;
        bool[] boughtSkins;
        bool[] boughtHats;
        bool[] babyBoughtSkins;
        int skinCurrentIndex;
        int hatCurrentIndex;
        /// <summary>
        /// Every access goes through the singleton, so Load and Save work on whatever customization
        /// data GameData holds at that moment.
        /// </summary>
        public Menu.Customization.CustomizationData Data => Singleton<GameData>.Instance.customiztionData;

        #region Interface Implementation
        public void Load()
        {
            Data.firstLaunch = firstLaunch;
            Data.showTutorial = showTutorial;
            LoadBabySkins(ref babyBoughtSkins, Data.skins);
            // Items added after the save was written load as not bought.
            LoadArray(ref boughtSkins, Data.skins);
            LoadArray(ref boughtHats, Data.hats);
            // The saved indexes are copied back unchecked. Both carousels pass them through their
            // wrap logic before showing an item.
            LoadCustomizationIndexes(skinCurrentIndex, hatCurrentIndex);
        }

        /// <summary>
        /// Called only if no data is saved.
        /// </summary>
        public void LoadDefault()
        {
            Data.firstLaunch = true;
            Data.showTutorial = true;
            firstLaunch = true;
            showTutorial = true;
            // A fresh array starts with every entry false. Marking index 0 owns the first item,
            // and LoadArray then pushes these flags into the items.
            boughtSkins = new bool[Data.skins.Length];
            boughtSkins[0] = true;
            babyBoughtSkins = new bool[Data.skins.Length];
            babyBoughtSkins[0] = true;
            LoadArray(ref boughtSkins, Data.skins);
            LoadBabySkins(ref babyBoughtSkins, Data.skins);
            boughtHats = new bool[Data.hats.Length];
            boughtHats[0] = true;
            LoadArray(ref boughtHats, Data.hats);
            LoadCustomizationIndexes(0, 0);
        }

        public void Save()
        {
            firstLaunch = Data.firstLaunch;
            showTutorial = Data.showTutorial;
            SaveArray(ref boughtSkins, Data.skins);
            SaveArray(ref boughtHats, Data.hats);
            SaveBabySkins(ref babyBoughtSkins, Data.skins);
            SaveCustomizationIndexes(Data.skinCurrentIndex, Data.hatCurrentIndex);
        }
        #endregion

        private void SaveCustomizationIndexes(int skin, int hat)
        {
            skinCurrentIndex = skin;
            hatCurrentIndex = hat;
        }

        private void SaveArray(ref bool[] saveArray, Menu.Customization.CustomizationItem[] arrayToBeSaved)
        {
            // The array is rebuilt to the current item count, so the next Load sees exactly one
            // flag per item.
            saveArray = new bool[arrayToBeSaved.Length];

            for (int i = 0; i < arrayToBeSaved.Length; i++)
            {
                saveArray[i] = arrayToBeSaved[i].bought;
            }
        }
        private void SaveBabySkins(ref bool[] saveArray, Menu.Customization.Skin[] arrayToBeSaved)
        {
            saveArray = new bool[arrayToBeSaved.Length];

            for (int i = 0; i < arrayToBeSaved.Length; i++)
            {
                saveArray[i] = arrayToBeSaved[i].babyBought;
            }
        }

        private void LoadCustomizationIndexes(int skin, int hat)
        {
            Data.skinCurrentIndex = skin;
            Data.hatCurrentIndex = hat;
        }

        /// <summary>
        /// Saved entries beyond the item count are ignored. For example, 5 saved flags loaded into
        /// 3 items set only items 0 to 2.
        /// </summary>
        private void LoadArray(ref bool[] loadedArray, Menu.Customization.CustomizationItem[] arrayToLoadInfoInto)
        {
            for (int i = 0; i < arrayToLoadInfoInto.Length; i++)
            {
                arrayToLoadInfoInto[i].bought = i < loadedArray.Length && loadedArray[i];
            }
        }
        private void LoadBabySkins(ref bool[] loadedArray, Menu.Customization.Skin[] arrayToLoadInfoInto)
        {
            for (int i = 0; i < arrayToLoadInfoInto.Length; i++)
            {
                arrayToLoadInfoInto[i].babyBought = i < loadedArray.Length && loadedArray[i];
            }
        }
    }
}

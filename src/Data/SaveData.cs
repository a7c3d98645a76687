/*
 * Persists game state to one binary file under Application.persistentDataPath. It loads that file
 * when the component wakes and writes it when the application quits. Each save or load builds a
 * fresh list of five ISavable objects. Saving asks each object to gather its state and then
 * serializes the whole list with BinaryFormatter; loading deserializes a list and asks each entry
 * to apply itself. A missing or unreadable file falls back to each type's defaults.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using VallaTra.Data.Levels;
using System.Collections.Generic;
using VallaTra.Skills;

namespace VallaTra.Data
{
    public class SaveData : MonoBehaviour
    {
        const string savePath = "/tiger.dat";

        private void Awake()
        {
            Load();
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        public void ClearData()
        {
            // Deletes the save file and every PlayerPrefs key; defaults are reloaded only in play
            // mode, so outside play mode this only wipes storage.
            File.Delete(Application.persistentDataPath + savePath);
            PlayerPrefs.DeleteAll();

            if (Application.isPlaying)
            {
                LoadDefault();
            }
        }

        public void Save()
        {
            var savables = GetISavableData();

            foreach (var item in savables)
            {
                // Save runs on every entry before the list is written, so the file holds whatever
                // state each entry gathered here.
                item.Save();
            }

            using (FileStream file = File.Create(Application.persistentDataPath + savePath))
            {
                BinaryFormatter bf = new BinaryFormatter();

                Debug.Log("<b>File saved at: </b>" + Application.persistentDataPath + savePath);

                bf.Serialize(file, savables);
            }
        }

        public void Load()
        {
            if (File.Exists(Application.persistentDataPath + savePath))
            {
                Debug.Log("<b>Load File:</b> " + Application.persistentDataPath + savePath);

                using (FileStream file = File.Open(Application.persistentDataPath + savePath, FileMode.Open))
                {
                    BinaryFormatter bf = new BinaryFormatter();

                    List<ISavable> saveData;

                    try
                    {
                        // A file that fails to deserialize is logged and defaults are applied in
                        // memory; the file itself stays until the next Save overwrites it.
                        saveData = (List<ISavable>)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.Log(e.Message);
                        LoadDefault();
                        return;
                    }

                    foreach (var savedData in saveData)
                    {
                        savedData.Load();
                    }
                }
            }
            else
            {
                LoadDefault();
            }
        }

        private void LoadDefault()
        {
            var loadables = GetISavableData();

            foreach (var item in loadables)
            {
                item.LoadDefault();
            }
        }

        private static List<ISavable> GetISavableData()
        {
            return new List<ISavable>()
            {
                new UpgradeSaveData(),
                new CustomizationSaveData(),
                new LevelSaveData(),
                new MoneySaveData(),
                new SkillSaveData()
            };
        }
    }
}

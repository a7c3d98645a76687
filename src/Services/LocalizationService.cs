using System.Collections.Generic;
using UnityEngine;
using VallaTra.Utils;

namespace VallaTra
{
    /// <summary>
    /// Texts by key, read from Resources/localization.csv (column 0 the key, column 1 the text).
    /// </summary>
    public class LocalizationService : Singleton<LocalizationService>
    {
        private const string resourceName = "localization";

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        protected override void Awake()
        {
            base.Awake();
            if (Instance != this)
                return;
            var asset = Resources.Load<TextAsset>(resourceName);
            string[,] grid = CSVReader.SplitCsvGrid(asset.text);
            for (int row = 0; row < grid.GetLength(1); row++)
            {
                string key = grid[0, row];
                if (key != null)
                    texts[key] = grid[1, row];
            }
        }

        /// <summary>
        /// The text for the key; a key the file lacks comes back as it is.
        /// </summary>
        public string GetTextByKey(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}

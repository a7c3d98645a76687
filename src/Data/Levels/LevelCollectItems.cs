/*
 * An item-collecting goal: Listen resets the count and subscribes to ItemCollected, only items
 * whose name equals itemName count toward needItems, and reaching that number calls LevelFinished.
 */
using UnityEngine;

using VallaTra.Game;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Item Data", menuName = "Data/Level Data/ Level Item ", order = 2)]
    public class LevelCollectItems : Level
    {
        [SerializeField] string itemName;
        [SerializeField] int needItems;
        /// <summary>
        /// Localization key for the label in GetLevelInfo, kept apart from the itemName matched
        /// against events.
        /// </summary>
        [SerializeField] string itemLocalizationName;
        [ReadOnly, SerializeField] int currentItems;
        GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            currentItems = 0;
            state.ItemCollected += OnItemCollected;
        }

        public override void Unlisten()
        {
            state.ItemCollected -= OnItemCollected;
        }

        void OnItemCollected(string item)
        {
            // Exact string equality; other item names are ignored and do not raise InfoChanged.
            if (item == itemName)
            {
                currentItems++;
                if (currentItems >= needItems)
                {
                    state.LevelFinished();
                }
                // Raised after the finish check, so a finishing pick also reports its final count.
                LevelInfoChanged();
            }
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return $"{Singleton<LocalizationService>.Instance.GetTextByKey(itemLocalizationName)}: {currentItems}/{needItems}";
        }
    }
}

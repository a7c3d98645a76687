/*
 * Inspector asset listing the upgrades. It is indexed and enumerated in array order, which is also
 * the order UpgradeSaveData uses for saved levels, and it is looked up by name. Each UpgradeInfo
 * carries a sprite, texts, a maximum level, the current level and a start price from which Price
 * grows with the level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VallaTra.Menu.Upgrades
{
    [CreateAssetMenu(fileName = "Upgrade Data", menuName = "Data/Upgrade Data", order = 1)]
    public class UpgradeData : ScriptableObject, IEnumerable<UpgradeData.UpgradeInfo>
    {
        [SerializeField] private UpgradeInfo[] elements;
        
        public UpgradeInfo MyProperty { get; set; }

        /// <summary>
        /// Plain array access; an index outside 0..Count-1 throws.
        /// </summary>
        public UpgradeInfo this[int index]
        {
            get { return elements[index]; }
            set { elements[index] = value; }  
        }

        public int Count => elements.Length;

        public IEnumerator<UpgradeInfo> GetEnumerator()
        {
            foreach (UpgradeInfo element in elements) yield return element;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return elements.GetEnumerator();
        }

        /// <summary>
        /// Returns null when no name matches, and the first match when names repeat.
        /// </summary>
        public UpgradeInfo GetUpgradeByName(string name)
        {
            return elements.FirstOrDefault(i => i.Name == name);
        }

        #region InnerClass

        [System.Serializable]
        public class UpgradeInfo
        {
            [SerializeField] private Sprite elementSprite;
            [SerializeField] private int maxUpgradeLevel;
            /// <summary>
            /// Serialized into the asset, then overwritten at runtime by UpgradeSaveData.Load or
            /// LoadDefault.
            /// </summary>
            [SerializeField] private int currentUpgradeLevel;
            [SerializeField] private int startPrice;
            [SerializeField] private string name;
            [SerializeField] private string description;
            
            public Sprite Sprite => elementSprite;
            public int MaxUpgradeLevel => maxUpgradeLevel;
            public int CurrentUpgradeLevel 
            {
                get 
                {
                    return currentUpgradeLevel;
                }
                // No clamping to MaxUpgradeLevel here; ApplyUpgrade only increments below the
                // maximum.
                set {currentUpgradeLevel = value;} 
            }
            public int Price 
            {
                get 
                {
                    // Price = s + s·L + ceil(0.6·s·L²) for start price s and level L, the 0.6 taken
                    // as 3/5 of a whole number so no rounding lifts the ceiling. With s = 100:
                    // L0 = 100, L1 = 260, L2 = 540.
                    return startPrice + startPrice * currentUpgradeLevel + Mathf.CeilToInt(3 * startPrice * currentUpgradeLevel * currentUpgradeLevel / 5f);
                }
            }
            public string Description => description;
            public string Name => name;
        }
        #endregion
    }
}

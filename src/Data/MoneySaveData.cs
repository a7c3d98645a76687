/*
 * Copies money and food between the shared MoneyData asset and this serializable snapshot. Save
 * reads the current values, Load writes them back through the setters so the change actions fire,
 * and LoadDefault sets both to zero.
 */
using System;

namespace VallaTra.Data
{
    [Serializable]
    public class MoneySaveData : ISavable
    {
        public MoneyData Data => Utils.Singleton<GameData>.Instance.moneyData;

        private int gold;
        private int food;

        public void Load()
        {
            Data.Money = this.gold;
            Data.Food = this.food;
        }

        public void LoadDefault()
        {
            Data.Money = 0;
            Data.Food = 0;
        }

        public void Save()
        {
            this.gold = Data.Money;
            this.food = Data.Food;
        }
    }
}

/*
 * Holds the player's money and food counts as a ScriptableObject asset. Each property setter
 * stores the value and then raises its change action, so listeners refresh on every assignment,
 * even when the value is unchanged.
 */
using System;
using UnityEngine;

namespace VallaTra.Data
{
    [CreateAssetMenu(fileName = "Money Data", menuName = "Data/Money Data", order = 3)]
    public class MoneyData : ScriptableObject
    {
        public Action MoneyChanged;
        public Action FoodChanged;

        [SerializeField]
        private int money;
        [SerializeField]
        private int food;

        public int Money
        {
            get => money;
            set
            {
                money = value;
                MoneyChanged?.Invoke();
            }
        }

        public int Food
        {
            get => food;
            set
            {
                food = value;
                FoodChanged?.Invoke();
            }
        }
    }
}

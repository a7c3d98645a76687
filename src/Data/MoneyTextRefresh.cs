/*
 * Keeps a UI Text showing the current money. Start writes the value once and subscribes to
 * MoneyChanged so every later assignment rewrites it; OnDestroy unsubscribes so the shared asset
 * keeps no handler pointing at a destroyed label.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Data
{
    public class MoneyTextRefresh : MonoBehaviour
    {
        [SerializeField] private Text moneyText;

        private void Start()
        {
            moneyText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
            Singleton<GameData>.Instance.moneyData.MoneyChanged += ChangeMoneyText;
        }

        private void OnDestroy()
        {
            Singleton<GameData>.Instance.moneyData.MoneyChanged -= ChangeMoneyText;
        }

        private void ChangeMoneyText()
        {
            moneyText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
        }
    }
}

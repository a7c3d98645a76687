/*
 * Coin pickup: on touch it shows a yellow "+1" popup, adds MONEY to the saved money, adds 5 to the
 * level score, reports the coin to the game state and plays the "coin" sound with two random
 * factors.
 */
using VallaTra.Data;
using VallaTra.Sound;
using VallaTra.Utils;

using UnityEngine;

namespace VallaTra.Game
{
    public class CoinItem : InterractibleItem
    {
        private const int MONEY = 1;
        private readonly string MONEY_STR;

        public CoinItem()
        {
            // Built once per instance from MONEY, giving "+1".
            MONEY_STR = "+" + MONEY.ToString();
        }

        protected override void Interract()
        {
            itemController.popup.Show(transform.position, MONEY_STR, Color.yellow, 2f);
            Singleton<GameData>.Instance.moneyData.Money += MONEY;
            GameState.instance.AddScores(5);
            GameState.instance.GotCoin();
            SoundController.Instance.Play("coin", UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
        }
    }
}

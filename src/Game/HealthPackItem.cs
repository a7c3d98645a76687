/*
 * Health pickup: on touch it shows a green "+10" popup, asks the game state to add 10 health and
 * plays the "coin" sound with two random factors.
 */
using VallaTra.Sound;

using UnityEngine;

namespace VallaTra.Game
{
    public class HealthPackItem : InterractibleItem
    {
        private const string HEALTH_STR = "+10";

        protected override void Interract()
        {
            itemController.popup.Show(transform.position, HEALTH_STR, Color.green, 2f);
            GameState.instance.AddHealth(10);
            SoundController.Instance.Play("coin", UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
        }
    }
}

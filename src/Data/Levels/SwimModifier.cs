/*
 * While enabled, sets the player's swim animator speed to 3.3 and restores the value saved at
 * enable time when disabled. The player must be reachable through GameState in both callbacks.
 */
using VallaTra.Game;
using MalbersAnimations;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class SwimModifier : MonoBehaviour
    {
        float initialSpeed;
        private void OnEnable()
        {
            var animal = GameState.instance.player.transform.GetComponent<Animal>();
            initialSpeed = animal.swimSpeed.animator;
            animal.swimSpeed.animator = 3.3f;
        }

        private void OnDisable()
        {
            var animal = GameState.instance.player.transform.GetComponent<Animal>();
            animal.swimSpeed.animator = initialSpeed;
        }
    }
}

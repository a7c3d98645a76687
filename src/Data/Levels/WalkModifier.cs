/*
 * While enabled, sets the player's run, walk, trot and swim animator speeds all to
 * modificationRate, and restores the values saved at enable time when disabled.
 */
using VallaTra.Game;
using MalbersAnimations;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class WalkModifier : MonoBehaviour
    {
        /// <summary>
        /// One value applies to all four gaits, so with the default 2.2, walking, trotting and
        /// running all play at the same speed.
        /// </summary>
        [SerializeField] private float modificationRate = 2.2f;

        float walkSpeedInitial;
        float runSpeedInitial;
        float trotSpeedInitial;
        float swimSpeedInitial;

        private void OnEnable()
        {
            Animal animal = GameState.instance.player.transform.GetComponent<Animal>();
            runSpeedInitial = animal.runSpeed.animator;
            animal.runSpeed.animator = modificationRate;

            walkSpeedInitial = animal.walkSpeed.animator;
            animal.walkSpeed.animator = modificationRate;

            trotSpeedInitial = animal.trotSpeed.animator;
            animal.trotSpeed.animator = modificationRate;

            swimSpeedInitial = animal.swimSpeed.animator;
            animal.swimSpeed.animator = modificationRate;
        }

        /// <summary>
        /// The saved values are written back without checks, so any change another component made
        /// to these speeds while this one was enabled is overwritten.
        /// </summary>
        private void OnDisable()
        {
            Animal animal = GameState.instance.player.transform.GetComponent<Animal>();
            animal.runSpeed.animator = runSpeedInitial;
            animal.walkSpeed.animator = walkSpeedInitial;
            animal.trotSpeed.animator = trotSpeedInitial;
            animal.swimSpeed.animator = swimSpeedInitial;
        }
    }
}

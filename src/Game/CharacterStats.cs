/*
 * Holds a character's tunable numbers, editable in the Inspector, and exposes them through
 * properties. Each setter except MaxHealth writes its field and then raises a matching
 * parameterless event, so listeners read the new value back from the property. Health is also
 * capped at maxHealth before its event fires.
 */
using System;
using UnityEngine;

namespace VallaTra.Game
{
    public class CharacterStats : MonoBehaviour
    {
        [SerializeField]
        private float health = 0.0f;
        [SerializeField]
        private float maxHealth = 0.0f;
        [SerializeField]
        private float speed = 0.0f;
        [SerializeField]
        private float rotationSpeed = 0.0f;
        [SerializeField]
        private float damage = 0.0f;
        [SerializeField]
        private float jumpForce = 0.0f;

        public float Health
        {
            get => health;
            // Stores the value and then caps it at maxHealth: with maxHealth 100, setting 130
            // leaves health at 100. Values below the cap, negatives included, are kept as given.
            // HealthChanged fires on every assignment, even when the stored value does not change.
            set 
            {
                health = value;

                if(value > maxHealth)
                {
                    health = maxHealth;
                }

                HealthChanged?.Invoke();
            }
        }

        public float MaxHealth
        {
            get => maxHealth;
            // Raises no event and does not re-cap health, so lowering it below the current Health
            // leaves Health above the new maximum until Health is next assigned.
            set => maxHealth = value;
        }

        public float Speed
        {
            get => speed; 
            set
            {
                speed = value;
                SpeedChanged?.Invoke();
            }
        }

        public float RotationSpeed
        {
            get => rotationSpeed;
            set
            {
                rotationSpeed = value;
                RotationSpeedChanged?.Invoke();
            }
        }

        public float Damage
        {
            get => damage; 
            set
            {
                damage = value; 
                DamageChanged?.Invoke();
            }
        }

        public float JumpForce
        {
            get => jumpForce; 
            set
            {
                jumpForce = value;
                JumpForceChanged?.Invoke();
            }
        }
        
        /// <summary>
        /// Invoked synchronously inside the setters, after the field has been updated.
        /// </summary>
        public event Action HealthChanged, SpeedChanged, RotationSpeedChanged, DamageChanged, JumpForceChanged;
    } 
}

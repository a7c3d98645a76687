/*
 * Base for animal bots that adds abstract health properties and a HealthChanged event, which
 * subclasses raise through ChangedHealth.
 */
using UnityEngine;
using System;

namespace VallaTra.Game
{
    public abstract class AnimalBotBase : Bot
    {
        public abstract float CurrHealth { get; set; }

        public abstract float MaxHealth { get; set; }

        public event Action HealthChanged;

        public LayerMask waterMask; 

        public void ChangedHealth()
        {
            HealthChanged?.Invoke();
        }
    }
}

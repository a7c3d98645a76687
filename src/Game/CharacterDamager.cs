/*
 * Tracks the damageable objects currently inside this trigger and, when Attack is called, damages
 * the first living one, scaled by a weapon multiplier.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VallaTra.Game
{
    public class CharacterDamager : MonoBehaviour
    {
        [SerializeField] private Transform character;
        private List<IDamagable> damagables;
        private IDamagable enterDamagableCache;
        private IDamagable exitDamagableCache;
        [Range(1.0f, 2.0f)]
        [SerializeField] private float weaponMultiplierDamage;

        private void Start()
        {
            damagables = new List<IDamagable>();
        }

        private void OnTriggerEnter(Collider other)
        {
            enterDamagableCache = other.GetComponent<IDamagable>();
            // A target whose Transform sits exactly at the character's position is skipped, which
            // keeps the owner out of its own list. Each entering collider adds an entry, so a
            // target with two colliders can appear twice.
            if (enterDamagableCache != null && enterDamagableCache.Position.position != character.position) damagables.Add(enterDamagableCache);
        }

        private void OnTriggerExit(Collider other)
        {
            exitDamagableCache = other.GetComponent<IDamagable>();
            if (exitDamagableCache != null && damagables.Contains(exitDamagableCache)) damagables.Remove(exitDamagableCache);
        }

        public void Attack(IDamagable damager, float damage)
        {
            if (damagables.Count > 0)
            {
                for (int i = 0; i < damagables.Count; i++)
                {
                    if (!damagables[i].IsDead)
                    {
                        // Only one target is hit per call; for example, damage 10 with a
                        // multiplier of 1.5 deals 15.
                        damagables[i].GetHit(damager, damage * weaponMultiplierDamage);
                        return;
                    }
                }
                // This line is reached only when every entry is dead, so dead targets are purged
                // only then.
                damagables.RemoveAll(damagable => damagable.IsDead);
            }
        }
    }
}

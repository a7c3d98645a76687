// Stand-in for the Malbers animal controller's AttackTrigger: a trigger on (a child of) the
// attacker. When its Animal's attack starts, every living IDamagable it touches (other than the
// attacker) takes the Animal's attackStrength once per attack, and EnemyAttacked reports it.
using System;
using System.Collections.Generic;
using UnityEngine;
using VallaTra.Game;

namespace MalbersAnimations
{
    public class AttackTrigger : MonoBehaviour
    {
        public event Action<IDamagable> EnemyAttacked;

        private Animal animal;
        private IDamagable owner;
        private bool wasAttacking;
        private readonly List<IDamagable> touching = new List<IDamagable>();

        private void Start()
        {
            animal = GetComponentInParent<Animal>();
            owner = GetComponentInParent<IDamagable>();
        }

        private void OnTriggerEnter(Collider other)
        {
            IDamagable target = other.GetComponentInParent<IDamagable>();
            if (target != null && target != owner && !touching.Contains(target))
            {
                touching.Add(target);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            IDamagable target = other.GetComponentInParent<IDamagable>();
            if (target != null)
            {
                touching.Remove(target);
            }
        }

        private void Update()
        {
            // A destroyed or deactivated (pooled) target sends no exit: forget it every frame.
            touching.RemoveAll(target => target is Component component && (component == null || !component.gameObject.activeInHierarchy));
            bool attacking = animal != null && animal.Attack1;
            if (attacking && !wasAttacking)
            {
                HitTouching();
            }
            wasAttacking = attacking;
        }

        private void HitTouching()
        {
            foreach (IDamagable target in touching.ToArray())
            {
                if (target == owner || target.IsDead || !animal.hitInThisAttack.Add(target))
                {
                    continue;
                }
                target.GetHit(owner, animal.attackStrength);
                EnemyAttacked?.Invoke(target);
            }
        }
    }
}

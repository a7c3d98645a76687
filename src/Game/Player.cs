/*
 * Wraps a MalbersAnimations Animal as the player's damageable body, exposing its life as Health
 * with a maximum and raising HealthChanged on every change. It also tracks sprint energy: Update
 * drains it while the Animal sprints and refills it after three seconds without sprinting, raising
 * EnergyChanged. Sound helpers play hit, jump and attack clips through SoundController.
 */
using UnityEngine;
using MalbersAnimations;
using VallaTra.Sound;

namespace VallaTra.Game
{
    public class Player : MonoBehaviour, IDamagable
    {
        [SerializeField] private Animator animator;

        private const string ANIM_ROOT_MOTION = "RootMotion";
        private const string GET_HIT_SND = "getHit";
        private const string JUMP_SND = "jump2";
        private readonly string[] ATTACK_SNDS = new string[] {"cougarAttack1", "cougarAttack2", "cougarAttack3"};
        private const string ATTACK_SND1 = "cougarAttack1";
        private const string ATTACK_SND2 = "cougarAttack2";
        private const string ATTACK_SND3 = "cougarAttack3";

        private float energy;
        public float Damage => playerAnimal.attackStrength;

        public float Energy 
        { 
            get => energy; 
            set 
            { 
                energy = value; 
                // Energy is clamped to 0..maxEnergy, and maxEnergy starts at 0, so energy stays at
                // 0 until MaxEnergy is set. The event fires on every set, even when the value does
                // not change.
                if (value > maxEnergy) energy = maxEnergy;
                else if (value < 0) energy = 0;
                EnergyChanged?.Invoke();
            }
        }

        public event System.Action EnergyChanged;

        public float MaxEnergy { get => maxEnergy; set => maxEnergy = value; }
        
        public float Health 
        { 
            get => playerAnimal.life; 
            set 
            {
                playerAnimal.life = value;
                // Only the upper bound is clamped; damage can push life below zero, and IsDead
                // reads that as dead.
                if (value > maxHealth)
                {
                    playerAnimal.life = maxHealth;
                }
                HealthChanged?.Invoke();
            }
        }

        public float MaxHealth 
        { 
            get => maxHealth; 
            set 
            {
                // Setting the maximum also refills current life to it, without raising
                // HealthChanged.
                playerAnimal.life = value;
                maxHealth = value;
            }
        }

        public bool IsDead => Health <= 0;

        public event System.Action HealthChanged;

        public Transform Position => transform;

        private float maxEnergy;
        private float maxHealth;
        private Animal playerAnimal;
        internal bool speedUpActivated;
        private float timeSinceEnergyUse;

        public void GetHit(IDamagable damager, float damage)
        {
            Health -= damage;
            SoundController.Instance.Play(GET_HIT_SND, Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }

        private void Awake()
        {
            playerAnimal = GetComponent<Animal>();
            // The Animal's starting life becomes the maximum.
            MaxHealth = Health;
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        public void PlayJumpSound()
        {
            SoundController.Instance.Play(JUMP_SND, Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }

        public void OnAttackSnd()
        {
            // Random.Range with int bounds excludes the upper bound, so the index is 0, 1 or 2.
            SoundController.Instance.Play(ATTACK_SNDS[Random.Range(0, ATTACK_SNDS.Length)],
                Random.Range(0.5f, 0.7f), Random.Range(0.8f, 1.2f));
        }

        void Update() 
        {
            speedUpActivated = playerAnimal.Sprint;
            // Example: sprinting for 2 s from 5 energy leaves 3. After sprinting stops, refilling
            // starts once 3 s have passed and regains 1 per second, so energy is back to 5 after 2
            // more seconds.
            timeSinceEnergyUse += Time.deltaTime;

            if (speedUpActivated) 
            {
                Energy -= Time.deltaTime;
                timeSinceEnergyUse = 0;
            }
            else if (!speedUpActivated && timeSinceEnergyUse > 3.0f)
            {
                Energy += Time.deltaTime;
            }
        }
    }
}

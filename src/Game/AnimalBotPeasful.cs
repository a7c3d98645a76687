/*
 * A peaceful animal bot that wanders the NavMesh until something hits it, then turns on that
 * attacker. Update picks wandering, chasing or attacking each frame, and SetState applies that
 * choice to the NavMeshAgent and Animator. GetHit is how damage comes in: it marks the bot
 * aggressive and sets the target. At zero health it runs the death path, which scores the kill and
 * later returns the bot to its spawner's pool. OnEnable resets health, target and aggression, so a
 * pooled instance starts fresh each time it is reused.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.AI;
using VallaTra.Sound;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

namespace VallaTra.Game
{
    public class AnimalBotPeasful : AnimalBotBase, IDamagable
    {
        [SerializeField] private LayerMask groundMask;
        [SerializeField] protected float speed;
        [SerializeField] private string[] soundOnGetHit;
        [SerializeField] private string[] soundOnDie;
        [SerializeField] private int xp;
        [SerializeField] private float damage;
        [SerializeField] private float health;
        [SerializeField] private float attackRangeDist, pursueRangeDist;

        private float currHealth;
        private Timer timerAttack;
        private NavMeshAgent agent;

        /// <summary>
        /// Start fills in these squared ranges so the range checks can compare sqrMagnitude without
        /// a square root; for example, attackRangeDist 3 gives 9.
        /// </summary>
        private float attackRangeSqrDist;
        private float pursueRangeSqrDist;
        private const string ATTACK_SND = "Attack_snd";

        Animator animator;
        int animSpeed;
        int animDeath, animAttck, animRandAttck;
        /// <summary>
        /// Stays false until GetHit runs; while it is false, Update only wanders, even with the
        /// player close by.
        /// </summary>
        bool currentAgressiveness;

        private EatableBot eatableBot;

        private enum State { Idle, Move, Attack, Death, Pursue, Attacking }
        private State currentState;
        public bool Dead { get { return CurrHealth <= 0; } }
        public bool IsDead => CurrHealth <= 0;
        public Transform Position => transform;
        /// <summary>
        /// Setting health also calls ChangedHealth from the base class, so every change goes
        /// through it, including the reset in OnEnable.
        /// </summary>
        public override float CurrHealth { get { return currHealth; } set { currHealth = value; ChangedHealth(); } }
        public override float MaxHealth { get { return health; } set { health = value; } }
        private int groundAndWaterMask;

        private void Start()
        {
            agent = GetComponent<NavMeshAgent>();
            agent.speed = speed;

            animator = GetComponent<Animator>();
            timerAttack = GetComponent<Timer>();
            eatableBot = GetComponentInChildren<EatableBot>();
            animSpeed = Animator.StringToHash("Speed");
            animDeath = Animator.StringToHash("Death");
            animAttck = Animator.StringToHash("Attack");
            animRandAttck = Animator.StringToHash("RandAttack");

            currentState = State.Idle;
            attackRangeSqrDist = attackRangeDist * attackRangeDist;
            pursueRangeSqrDist = pursueRangeDist * pursueRangeDist;
            // The two-second cooldown between attacks is longer than the 1.5 s Attacking lock.
            timerAttack.Cooldown = 2f;
            // Unity runs OnEnable before Start, so on first activation this assignment overrides
            // OnEnable's reset; after pooling, OnEnable clears the target and GetHit sets it.
            enemy = FindObjectOfType<Player>();

            // FindNewDestination's downward raycast uses this combined mask, so water surfaces
            // stop the ray and can be told apart from ground.
            groundAndWaterMask = this.waterMask | this.groundMask;
        }

        protected virtual void OnEnable()
        {
            CurrHealth = health;
            enemy = null;
            currentAgressiveness = false;
        }

        internal void Eaten()
        {
            // Stopping coroutines first cancels a pending Death coroutine, which would otherwise
            // call ReturnInPull a second time.
            StopAllCoroutines();
            spawner.ReturnInPull(this);
        }

        private IEnumerator EnableAgent()
        {
            // Waits one frame before the agent drives the transform again.
            yield return null;
            agent.updatePosition = true;
        }

        protected virtual void OnDisable()
        {
            StopAllCoroutines();
        }

        IDamagable enemy;
        private void Update()
        {
            if (Dead) return;

            // The range is computed only when a target exists, because IsInPursueRange
            // dereferences it.
            bool pursueInRange = enemy != null && IsInPursueRange();
            if (enemy != null && pursueInRange && currentAgressiveness)
            {
                bool attackInRange = IsInAttackRange();
                // While the Attacking coroutine runs, nothing else changes the state; it returns
                // to Idle after 1.5 s and the next frame decides again.
                if (currentState == State.Attacking)
                    return;
                // CanAttack restarts the timer, so it is checked only after the range test; if the
                // target is in range but the cooldown is still running, the state stays as it is.
                if (attackInRange && CanAttack())
                    SetState(State.Attack);
                else
                    if (!attackInRange)
                    {
                    if (pursueInRange)
                        SetState(State.Pursue);
                    }
            }
            else
            {
                // Runs every frame while the bot is not engaged; Move picks a new destination only
                // once the current one is less than 4 units away.
                SetState(State.Move);
            }
        }

        private bool IsInPursueRange()
        {
            var sqrDist = (enemy.Position.position - transform.position).sqrMagnitude;
            if (sqrDist < pursueRangeSqrDist)
                return true;
            return false;
        }

        private bool CanAttack()
        {
            // A true result also restarts the timer, so calling this starts the next cooldown.
            if (timerAttack.Ready)
            {
                timerAttack.Reset();
                return true;
            }
            return false;
        }

        private bool IsInAttackRange()
        {
            var sqrDist = (enemy.Position.position - transform.position).sqrMagnitude;
            if (sqrDist < attackRangeSqrDist)
                return true;
            return false;
        }

        private void SetState(State newState)
        {
            currentState = newState;
            switch (newState)
            {
                case State.Idle:
                    // isStopped can only be set on an active agent placed on a NavMesh, hence the
                    // guard.
                    if(agent.isActiveAndEnabled && agent.isOnNavMesh)
                        agent.isStopped = true;
                    animator.SetFloat(animSpeed, 0);
                    break;
                case State.Move:
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        agent.isStopped = false;
                    agent.speed = speed;
                    // The animation speed follows the agent's actual velocity rather than its
                    // target speed.
                    animator.SetFloat(animSpeed, agent.velocity.magnitude);
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        if (agent.remainingDistance < 4)
                            agent.SetDestination(FindNewDestination(20));
                    break;
                case State.Pursue:
                    agent.isStopped = false;
                    // Chases at double the wandering speed.
                    agent.speed = speed * 2;
                    animator.SetFloat(animSpeed, agent.velocity.magnitude);
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        agent.SetDestination(enemy.Position.position);
                    break;
                case State.Attack:
                    agent.isStopped = true;
                    // Damage is dealt at once, before the animation trigger; the rotation is then
                    // reduced to yaw, so the bot only turns around the Y axis.
                    Attack(damage);
                    transform.LookAt(enemy.Position);
                    transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
                    animator.SetTrigger(animAttck);
                    // Integer Random.Range excludes the upper bound, so the attack variant is 0 to
                    // 3.
                    animator.SetInteger(animRandAttck, Random.Range(0, 4));
                    animator.SetFloat(animSpeed, 0);
                    // Switches straight to Attacking, so Update returns early until the coroutine
                    // ends.
                    SetState(State.Attacking);
                    break;
                case State.Attacking:
                    StartCoroutine(Attacking());
                    break;
                case State.Death:
                    agent.isStopped = true;
                    animator.SetTrigger(animDeath);
                    if (eatableBot != null)
                    {
                        eatableBot.Dead();
                    }
                    // The body stays for 20 seconds unless Eaten cancels it first.
                    StartCoroutine(Death());
                    break;
            }
        }

        private Vector3 FindNewDestination(float range)
        {
            // Picks a point exactly range units away in a random 3D direction, so it can lie above
            // or below the bot; SamplePosition then snaps it to the nearest NavMesh point within
            // range, on any area (-1).
            Vector3 destination = Random.onUnitSphere * range;
            destination += transform.position;

            NavMeshHit hit;
            NavMesh.SamplePosition(destination, out hit, range, -1);

            RaycastHit rayHit;
            Vector3 pos = hit.position;
            // Casting down from height 60 over 200 units finds the topmost ground or water
            // collider at that spot, triggers included.
            if (Physics.Raycast(new Vector3(pos.x, 60, hit.position.z), Vector3.down, out rayHit, 200, groundAndWaterMask, QueryTriggerInteraction.Collide))
            {
                int layer = rayHit.transform.gameObject.layer;
                // True only if the hit layer's bit is already in groundMask: with groundMask 8
                // (layer 3), layer 3 gives 8|8 = 8 and is accepted, while layer 4 gives 8|16 = 24
                // and is rejected.
                if (groundMask.value == (groundMask.value | (1 << layer)))
                    return hit.position;
            }

            // Tries up to five more times; if none lands on ground, the last sampled position is
            // returned anyway.
            for (int i = 0; i < 5; i++)
            {
                destination = Random.onUnitSphere * range;
                destination += transform.position;

                NavMesh.SamplePosition(destination, out hit, range, -1);
                Vector3 retryPos = hit.position;
                if (Physics.Raycast(new Vector3(retryPos.x, 60, hit.position.z), Vector3.down, out rayHit, 200, groundAndWaterMask, QueryTriggerInteraction.Collide))
                {
                    int layer = rayHit.transform.gameObject.layer;
                    if (groundMask.value == (groundMask.value | (1 << layer)))
                        break;
                }
            }

            return hit.position;
        }

        private IEnumerator Attacking()
        {
            // Holds the Attacking state for 1.5 s, then Idle lets Update choose the next action.
            yield return new WaitForSeconds(1.5f);
            SetState(State.Idle);
        }

        protected virtual IEnumerator Death()
        {
            yield return new WaitForSeconds(20);
            // Hands the bot back to its spawner's pool instead of destroying it.
            spawner.ReturnInPull(this);
        }



        #region IDamagable
        public void GetHit(IDamagable damager, float damage)
        {
            if (!Dead)
            {
                // Only the first attacker becomes the target, in place of the player set at Start;
                // later hits from others do not switch it.
                if(enemy == null || !currentAgressiveness)
                    enemy = damager;
                CurrHealth -= damage;
                spawner.popup.Show(transform.position + Vector3.up, damage.ToString(), Color.red, 2f);
                currentAgressiveness = true;
                if (Dead)
                {
                    // Picks a sound at random from the array and passes two values randomized
                    // between 0.8 and 1.2.
                    SoundController.Instance.Play(soundOnDie[Random.Range(0, soundOnDie.Length)], Random.Range(.8f, 1.2f), Random.Range(.8f, 1.2f));
                    SetState(State.Death);
                    // The kill rewards are the configured xp, a floating xp label, 15 score
                    // points, and the kill recorded under the GameObject's name.
                    GameState.instance.AddXpToPlayer(xp);
                    spawner.popup.ShowXp(transform.position + Vector3.up * 2, xp.ToString(), 2f);
                    GameState.instance.AddScores(15);
                    GameState.instance.AddBotKilled(gameObject.name);
                }
                else
                {
                    SoundController.Instance.Play(soundOnGetHit[Random.Range(0, soundOnGetHit.Length)], Random.Range(.8f, 1.2f), Random.Range(.8f, 1.2f));
                }
            }
        }
        #endregion

        private void Attack(float damage)
        {
            spawner.popup.Show(enemy.Position.position + Vector3.up, damage.ToString(), Color.red, 2f);
            // Passes itself as the damager, so the target can strike back through its own GetHit.
            enemy.GetHit(this, damage);
            // The attack sound plays 0.8 s later; disabling the bot before then cancels it along
            // with the other coroutines.
            StartCoroutine(PlaySound());
        }

        private IEnumerator PlaySound()
        {
            yield return new WaitForSeconds(0.8f);
            SoundController.Instance.Play(ATTACK_SND, Random.Range(.8f, 1.2f), Random.Range(.8f, 1.2f));
        }
    }
}

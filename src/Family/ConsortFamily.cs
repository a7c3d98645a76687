/*
 * Drives a consort companion as a small state machine that follows the player, attacks whatever
 * the player hits, and stops when its health runs out. The player's three attack triggers raise
 * EnemyAttacked, FindEnemy takes that target, and SetState switches to Attack. Attack starts a
 * once-per-second coroutine that closes in and deals damage until the target dies, then returns to
 * Follow. A second coroutine teleports the consort to the player when it strays too far, and
 * Update steers it by hand while it swims off the NavMesh.
 */
using System.Collections;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;
using VallaTra.Game;

namespace VallaTra.Family
{
    public class ConsortFamily : MonoBehaviour, IDamagable
    {
        public enum State { Follow, Attack, Dead, No }

        public float maxHealth = 10;
        public float health = 10;
        public float damage = 1;
        /// <summary>
        /// Compared as a square against squared distances; the default 3.8 gives 14.44.
        /// </summary>
        [SerializeField] private float attackRangeDist = 3.8f;

        private AnimalAIControl animalAI;
        private Transform playerTransform;
        private NavMeshAgent agent;
        private Animal animal;
        private AttackTrigger playerAttackTrigger1, playerAttackTrigger2, playerAttackTrigger3;

        private State currentState;

        private IDamagable enemy;

        private Coroutine attackEnemyCoroutine;
        private float attackRangeSqrDist;
        /// <summary>
        /// Agent stopping distance read at Start and restored on entering Follow, after attacking
        /// has set it to 3.
        /// </summary>
        private float stoppingDisst;
        private float timerSwimKostil;

        public Transform Position
        {
            get
            {
                return transform;
            }
        }

        public bool IsDead
        {
            get
            {
                return health <= 0;
            }
        }

        void Start()
        {
            // Health is reset to maxHealth here, so an inspector value for health does not survive
            // Start.
            health = maxHealth;
            animalAI = GetComponent<AnimalAIControl>();
            animal = GetComponent<Animal>();
            agent = GetComponentInChildren<NavMeshAgent>();
            stoppingDisst = agent.stoppingDistance;
            attackRangeSqrDist = attackRangeDist * attackRangeDist;

            playerTransform = GameState.instance.player.transform;
            playerAttackTrigger1 = GameState.instance.playerAttackTrigger1;
            playerAttackTrigger2 = GameState.instance.playerAttackTrigger2;
            playerAttackTrigger3 = GameState.instance.playerAttackTrigger3;
            // No is set first so that the Follow branch of SetState, which only acts on a change
            // of state, runs at start.
            currentState = State.No;
            SetState(State.Follow);
            playerAttackTrigger1.EnemyAttacked += FindEnemy;
            playerAttackTrigger2.EnemyAttacked += FindEnemy;
            playerAttackTrigger3.EnemyAttacked += FindEnemy;
            StartCoroutine(GoToPlayer());
        }

        private IEnumerator GoToPlayer()
        {
            var waitForSeconds = new WaitForSeconds(10);
            while (gameObject.activeInHierarchy)
            {
                // Checked at once and then every 10 seconds: beyond 120 units the consort is
                // placed 4 units behind and 3 above the player, and the agent is warped there so
                // its NavMesh position matches.
                if (Vector3.Distance(playerTransform.position, transform.position) > 120)
                {
                    transform.position = playerTransform.position + playerTransform.forward * -4 + Vector3.up * 3;
                    agent.Warp(transform.position);
                    animal.SwimKostil = false;
                }
                yield return waitForSeconds;
            }
        }

        private void OnEnable()
        {
            // Start subscribes the first time; a consort enabled again subscribes here.
            if (playerAttackTrigger1 == null) { return; }
            playerAttackTrigger1.EnemyAttacked += FindEnemy;
            playerAttackTrigger2.EnemyAttacked += FindEnemy;
            playerAttackTrigger3.EnemyAttacked += FindEnemy;
            StartCoroutine(GoToPlayer());
            // OnDisable stopped all coroutines, including the attack one, so an Attack state would
            // be left with nothing running; going back to Follow restarts movement.
            if (currentState == State.Attack) { SetState(State.Follow); }
        }

        private void OnDisable()
        {
            playerAttackTrigger1.EnemyAttacked -= FindEnemy;
            playerAttackTrigger2.EnemyAttacked -= FindEnemy;
            playerAttackTrigger3.EnemyAttacked -= FindEnemy;
            StopAllCoroutines();
        }

        /// <summary>
        /// Each case acts only when the state changes, so a call with the current state does
        /// nothing.
        /// </summary>
        void SetState(State state)
        {
            switch (state)
            {
                case State.Follow:
                    if (currentState != State.Follow)
                    {
                        currentState = State.Follow;
                        agent.stoppingDistance = stoppingDisst;
                        if (attackEnemyCoroutine != null)
                        {
                            StopCoroutine(attackEnemyCoroutine);
                        }
                        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        {
                            agent.isStopped = false;
                        }

                        FollowPlayer();
                    }
                    break;
                case State.Attack:
                    if (currentState != State.Attack)
                    {
                        currentState = State.Attack;
                        attackEnemyCoroutine = StartCoroutine(GetCloserAndAttack());
                        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        {
                            agent.isStopped = false;
                        }
                    }
                    break;
                case State.Dead:
                    if (currentState != State.Dead)
                    {
                        currentState = State.Dead;
                        if (attackEnemyCoroutine != null)
                        {
                            StopCoroutine(attackEnemyCoroutine);
                        }
                        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        {
                            agent.isStopped = true;
                        }
                    }
                    break;
            }
        }

        private bool IsInAttackRange()
        {
            // Example: an enemy 3 units away gives 9, below 14.44 at the default range, so it is
            // in range.
            float dist = (enemy.Position.position - transform.position).sqrMagnitude;
            if (dist < attackRangeSqrDist)
            {
                return true;
            }

            return false;
        }

        IEnumerator GetCloserAndAttack()
        {
            var waitFor1Sec = new WaitForSeconds(1);
            // enemy is read on every pass, so a new target set by FindEnemy is picked up by this
            // running loop; SetState(Attack) does nothing while already attacking.
            while (enemy != null && !enemy.IsDead)
            {
                if (IsInAttackRange())
                {
                    transform.LookAt(enemy.Position);
                    // One hit per second while in range, so damage is also damage per second.
                    enemy.GetHit(this, damage);
                    animal.Attack1 = true;
                }
                else
                {
                    // Out of range, the agent chases with a stopping distance of 3, inside the 3.8
                    // default attack range.
                    agent.stoppingDistance = 3;
                    animalAI.SetTarget(enemy.Position);
                }
                yield return waitFor1Sec;
            }

            if (!IsDead)
            {
                SetState(State.Follow);
            }
        }

        /// <summary>
        /// The target is stored even when it is already dead, in which case the consort returns to
        /// Follow; a dead consort does not change state.
        /// </summary>
        void FindEnemy(IDamagable enemy)
        {
            this.enemy = enemy;
            if (!enemy.IsDead && !IsDead)
            {
                SetState(State.Attack);
            }
            else if (!IsDead)
            {
                SetState(State.Follow);
            }
        }

        public void FollowPlayer()
        {
            animalAI.SetTarget(playerTransform);
        }

        private void Update()
        {
            if (agent.isOnNavMesh && agent.enabled)
            {
                timerSwimKostil = 0;
                return;
            }

            if (animal.Swim)
            {
                timerSwimKostil += Time.deltaTime;
                var dist = Vector3.Distance(transform.position, playerTransform.position);

                // After more than 2 seconds swimming off the NavMesh and more than 5 units from
                // the player, it turns slightly each frame toward the player on the horizontal
                // plane and moves forward one unit per second.
                if (timerSwimKostil > 2 && dist > 5)
                {
                    Vector3 direction = (playerTransform.position - transform.position);
                    direction.y = 0;
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 1f * 0.01f);
                    transform.Translate(Vector3.forward * Time.deltaTime);
                }
                else if (dist < 5)
                {
                    // Within 5 units it resets the timer and slowly matches the player's facing
                    // instead.
                    timerSwimKostil = 0;
                    transform.rotation = Quaternion.Slerp(transform.rotation, playerTransform.rotation, 1f * 0.01f);
                }
            }
            else
            {
                timerSwimKostil = 0;
            }
        }

        public void GetHit(IDamagable damager, float damage)
        {
            // Health can go below zero; a hit that brings it to zero or less switches to Dead,
            // which stops the attack coroutine and the agent.
            health -= damage;
            if (IsDead)
            {
                SetState(State.Dead);
            }
        }
    }
}

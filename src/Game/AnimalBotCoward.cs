/*
 * Drives a pooled animal bot that wanders the NavMesh until it is hit, and then flees from its
 * attacker whenever that attacker comes within attack range. Update picks a state each frame, and
 * SetState applies that state to the NavMeshAgent and Animator. Fleeing goes from RunAway to
 * RunningAway, and a five-second coroutine then drops the bot back to Idle. GetHit records the
 * first damager as the enemy, lowers health and switches to Death at zero, where a delayed
 * coroutine hands the bot back to its spawner. OnEnable resets health, enemy and cowardice so a
 * reused instance starts fresh.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using VallaTra.Utils;
using VallaTra.Sound;

namespace VallaTra.Game
{
    public class AnimalBotCoward : AnimalBotBase, IDamagable
    {
        /// <summary>
        /// Layers that count as walkable ground for destinations; it is combined with the base
        /// class waterMask so the downward raycasts can tell ground from water.
        /// </summary>
        [SerializeField]
        private LayerMask groundMask;
        [SerializeField] private float speed;
        [SerializeField] private string[] soundOnGetHit;
        [SerializeField] private string[] soundOnDie;
        [SerializeField] private int xp;
        [SerializeField] private float damage;
        [SerializeField] private float health;
        [SerializeField] private float attackRangeDist;
        [SerializeField] private float pursueRangeDist;
        private float currHealth;
        private Timer timerAttack;
        private NavMeshAgent agent;
        /// <summary>
        /// These squared distances are set in Start and compared against sqrMagnitude, which avoids
        /// a square root; for example, an attackRangeDist of 5 gives 25.
        /// </summary>
        private float attackRangeSqrDist;
        private float pursueRangeSqrDist;
        private const string ATTACK_SND = "Attack_snd";

        private enum State 
        {
            Idle,
            Move,
            Death,
            RunAway,
            RunningAway
        }
        private Animator animator;

        private int animSpeed;
        private int animDeath;
        private int animAttck;
        private int animRandAttck;
        /// <summary>
        /// Set by GetHit and cleared in OnEnable; until it is true the bot never flees.
        /// </summary>
        private bool currentCowardice;
        private EatableBot eatableBot;
        private int groundAndWaterMask;
        private State currentState;
        private IDamagable enemy;

        /// <summary>
        /// Stops coroutines first so that a pending Death coroutine cannot return the bot to the
        /// pool a second time after this immediate return.
        /// </summary>
        internal void Eaten()
        {
            StopAllCoroutines();
            spawner.ReturnInPull(this);
        }

        public bool Dead => CurrHealth <= 0;
        public bool IsDead => CurrHealth <= 0;
        public Transform Position => transform;
        /// <summary>
        /// Every write, including the reset in OnEnable and the damage in GetHit, also calls
        /// ChangedHealth from the base class.
        /// </summary>
        public override float CurrHealth
        {
            get => currHealth;
            set
            {
                currHealth = value;
                ChangedHealth();
            }
        }
        public override float MaxHealth
        {
            get => health;
            set => health = value;
        }

        /// <summary>
        /// Unity runs Start after the first OnEnable, so on first activation enemy ends up as the
        /// Player found here. Later re-enables from the pool leave enemy null until GetHit sets it.
        /// </summary>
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
            timerAttack.Cooldown = 2;
            enemy = FindObjectOfType<Player>();
            groundAndWaterMask = waterMask | groundMask;
        }
        private void OnEnable()
        {
            CurrHealth = health;
            enemy = null;
            currentCowardice = false;
            StartCoroutine(EnableAgent());
        }
        /// <summary>
        /// Waits one frame so that Start has fetched the agent on first activation. If the bot is
        /// off the NavMesh, it is warped to the nearest NavMesh point within 30 units. It is left
        /// in place when SamplePosition finds nothing, which shows up as an infinite distance.
        /// </summary>
        IEnumerator EnableAgent()
        {
            yield return null;
            agent.updatePosition = true;
            if (!agent.isOnNavMesh)
            {
                NavMesh.SamplePosition(transform.position, out var navHit, 30, -1);
                if (!float.IsInfinity(navHit.distance))
                {
                    agent.Warp(navHit.position);
                }
            }
        }
        private void OnDisable()
        {
            StopAllCoroutines();
        }
        /// <summary>
        /// Fleeing needs a known enemy inside attack range plus cowardice from a hit; otherwise
        /// Move is applied every frame. While RunningAway, the early return stops a new flee
        /// coroutine from starting each frame. If the enemy leaves range, Move takes over and
        /// resets speed, but the pending coroutine still sets Idle later.
        /// </summary>
        void Update()
        {
            if (Dead) return;
            if (enemy != null && IsInAttackRange() && currentCowardice)
            {
                if(currentState == State.RunningAway) return;
                SetState(State.RunAway);
            }
            else
            {
                SetState(State.Move);
            }
        }
        private bool IsInPursueRange()
        {
            if ((enemy.Position.position - transform.position).sqrMagnitude < pursueRangeSqrDist)
            {
                return true;
            }
            return false;
        }

        private bool CanAttack()
        {
            if (timerAttack.Ready)
            {
                timerAttack.Reset();
                return true;
            }
            return false;
        }

        private bool IsInAttackRange()
        {
            if ((enemy.Position.position - transform.position).sqrMagnitude < attackRangeSqrDist)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// currentState is written before the switch, so the nested call made in RunAway leaves it
        /// as RunningAway.
        /// </summary>
        void SetState(State newState)
        {
            currentState = newState;
            switch (newState)
            {
                case State.Idle:
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                    {
                        agent.isStopped = true;
                    }
                    animator.SetFloat(animSpeed, 0);
                    break;
                case State.Move:
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                    {

                        agent.isStopped = false;
                    }
                    agent.speed = speed;
                    animator.SetFloat(animSpeed, agent.velocity.magnitude);
                    // A new wander target up to 30 units away is chosen only when fewer than 4
                    // units of path remain, so calling Move every frame keeps the current path.
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh &&
                        agent.remainingDistance < 4)
                    {
                        agent.SetDestination(FindNewDestination(30));
                    }
                    break;
                // Triples speed and picks a target up to 100 units away, then moves straight on to
                // RunningAway to start the five-second timer.
                case State.RunAway:
                    agent.isStopped = false;
                    agent.speed = speed * 3;
                    animator.SetFloat(animSpeed, agent.velocity.magnitude);
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                    {

                        agent.SetDestination(FindNewDestination(100));
                    }
                    SetState(State.RunningAway);
                    break;
                case State.RunningAway:
                    StartCoroutine(CowardBotRun());
                    break;
                // Stops the agent for good and tells the eatable child the bot is dead. The bot
                // returns to the pool after 20 seconds unless Eaten does it first.
                case State.Death:
                    agent.isStopped = true;
                    agent.speed = 0;
                    animator.SetTrigger(animDeath);
                    if (eatableBot != null)
                    {
                        eatableBot.Dead();
                    }
                    StartCoroutine(Death());
                    break;
            }
        }
        IEnumerator CowardBotRun()
        {
            yield return new WaitForSeconds(5);
            SetState(State.Idle);
        }
        /// <summary>
        /// Picks a random point on a sphere of radius range around the bot, snaps it to the
        /// NavMesh, and casts a ray down from height 60 to see what lies beneath. The first point
        /// over a groundMask layer wins. After five more failed tries, the last sampled point is
        /// returned anyway.
        /// </summary>
        private Vector3 FindNewDestination(float range)
        {
            var randomDirection = Random.onUnitSphere * range;
            randomDirection += transform.position;
            NavMeshHit hit;
            NavMesh.SamplePosition(randomDirection, out hit, range, -1);
            RaycastHit rayHit;
            if (Physics.Raycast(new Vector3(hit.position.x, 60, hit.position.z), Vector3.down, out rayHit, 200, groundAndWaterMask,
                    QueryTriggerInteraction.Ignore))
            {
                var layer = rayHit.transform.gameObject.layer;
                // Tests whether the hit layer's bit is already in groundMask. For example, a
                // groundMask of 256 (layer 8) and a hit on layer 4 gives 256 | 16 = 272, which is
                // not 256, so the point is rejected.
                if (groundMask == (groundMask | (1 << layer)))
                {
                    return hit.position;
                }
            }
            for (int i = 0; i < 5; i++)
            {
                randomDirection = Random.onUnitSphere * range;
                randomDirection += transform.position;
                NavMesh.SamplePosition(randomDirection, out hit, range, -1);

                if (Physics.Raycast(new Vector3(hit.position.x, 60, hit.position.z), Vector3.down, out rayHit, 200,
                        groundAndWaterMask,
                        QueryTriggerInteraction.Ignore))
                {
                    var layer = rayHit.transform.gameObject.layer;
                    if (groundMask == (groundMask | (1 << layer)))
                    {
                        break;
                    }
                }
            }
            return hit.position;
        }
        IEnumerator Attacking()
        {
            yield return new WaitForSeconds(1.5f);
            SetState(State.Idle);
        }

        /// <summary>
        /// Virtual so subclasses can change what follows death; here the bot waits 20 seconds
        /// before going back to the spawner pool.
        /// </summary>
        protected virtual IEnumerator Death()
        {
            yield return new WaitForSeconds(20);
            spawner.ReturnInPull(this);
        }
        #region IDamagable
        /// <summary>
        /// Only the first damager becomes the enemy, so later attackers do not redirect the flight.
        /// Any hit makes the bot cowardly. The random sound index needs a non-empty soundOnDie or
        /// soundOnGetHit array.
        /// </summary>
        public void GetHit(IDamagable damager, float damage)
        {
            if(Dead) return;
            if (enemy == null)
            {
                enemy = damager;
            }
            CurrHealth -= damage;
            spawner.popup.Show(transform.position + Vector3.up, damage.ToString(), Color.red, 2);
            currentCowardice = true;
            if (Dead)
            {
                SoundController.Instance.Play(soundOnDie[Random.Range(0, soundOnDie.Length)], Random.Range(0.8f, 1.2f),
                    Random.Range(0.8f, 1.2f));
                SetState(State.Death);
                GameState.instance.AddXpToPlayer(xp);
                spawner.popup.ShowXp(transform.position + Vector3.up * 2, xp.ToString());
                GameState.instance.AddScores(15);
                GameState.instance.AddBotKilled(gameObject.name);
            }
            else
            {
                SoundController.Instance.Play(soundOnGetHit[Random.Range(0, soundOnGetHit.Length)], Random.Range(0.8f, 1.2f),
                    Random.Range(0.8f, 1.2f));
            }
        }
        #endregion

        /// <summary>
        /// Shows the damage popup above the enemy, applies damage with this bot as the damager, and
        /// plays the attack sound 0.8 seconds later through PlaySound.
        /// </summary>
        private void Attack(float damage)
        {
            spawner.popup.Show(enemy.Position.position + Vector3.up, damage.ToString(), Color.red);
            enemy.GetHit(this, damage);
            StartCoroutine(PlaySound());
        }
        IEnumerator PlaySound()
        {
            yield return new WaitForSeconds(0.8f);
            SoundController.Instance.Play(ATTACK_SND, Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }
    }
}

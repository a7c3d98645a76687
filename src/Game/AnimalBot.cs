/*
 * Drives a pooled animal NPC that wanders the NavMesh, chases and bites a target in range, takes
 * damage and dies. Each frame Update picks a state from the enemy's distance and the attack timer,
 * and SetState applies that state to the NavMeshAgent and Animator. Attack recovery, death and
 * sound delays run in coroutines. Health is stored behind CurrHealth, whose setter raises the base
 * class's HealthChanged event. The bot goes back to the spawner's pool through ReturnInPull,
 * either after the death delay or at once from Eaten, and OnEnable restores full health for each
 * reuse.
 */
using UnityEngine;
using UnityEngine.AI;
using VallaTra.Utils;
using VallaTra.Sound;
using System.Collections;

namespace VallaTra.Game
{
    public class AnimalBot : AnimalBotBase, IDamagable
    {
        /// <summary>
        /// Layers that count as walkable ground when FindNewDestination checks a wander target.
        /// </summary>
        [SerializeField]
        private LayerMask groundMask;

        /// <summary>
        /// Base agent speed; Move uses it as is and Pursue doubles it.
        /// </summary>
        [SerializeField]
        protected float speed;

        [SerializeField]
        private string[] soundOnGetHit;

        [SerializeField]
        private string[] soundOnDie; 

        /// <summary>
        /// XP given to the player on the hit that kills this bot.
        /// </summary>
        [SerializeField]
        private int xp; 

        [SerializeField]
        private float damage;

        [SerializeField]
        private float health; 

        /// <summary>
        /// Compared as a square; see Start.
        /// </summary>
        [SerializeField]
        private float attackRangeDist;

        [SerializeField]
        private float pursueRangeDist;

        private float currHealth;

        /// <summary>
        /// Timer component that gates bites; Start sets its cooldown to 2 s.
        /// </summary>
        private Timer timerAttack;

        private NavMeshAgent agent;

        private float attackRangeSqrDist;

        private float pursueRangeSqrDist;

        private const string ATTACK_SND = "Attack_snd"; 

        /// <summary>
        /// Attack lasts one call: it deals damage and switches straight to Attacking, which keeps
        /// Update out until its coroutine sets Idle.
        /// </summary>
        private enum State { Idle, Move, Attack, Death, Pursue, Attacking }

        /// <summary>
        /// Stopping coroutines cancels the pending Death timer, so that timer cannot return the bot
        /// to the pool a second time after this immediate return.
        /// </summary>
        internal void Eaten() 
        {
            StopAllCoroutines(); 
            spawner.ReturnInPull(this);
        }
         

        private Animator animator;

        // Animation IDs
        private int animSpeed;

        private int animDeath;


        //Atack rand animations
        private int animAttck;

        private EatableBot eatableBot;

        private int animRandAttck; 


        private bool currentAgressiveness;

        private State currentState;

        /// <summary>
        /// Target to chase and bite; while it is null the bot only wanders.
        /// </summary>
        private IDamagable enemy;

        /// <summary>
        /// Ground layers plus the base class waterMask, so a downward ray stops at water as well as
        /// at ground.
        /// </summary>
        private int groundAndWaterMask; 

        /// <summary>
        /// True once health is zero or below; Update and GetHit test this.
        /// </summary>
        public bool Dead { get { return CurrHealth <= 0; } }
        public bool IsDead { get { return CurrHealth <= 0; } }

 
        public Transform Position { get { return transform; } }

        /// <summary>
        /// The setter always calls ChangedHealth, so each hit and the OnEnable reset notify
        /// HealthChanged subscribers.
        /// </summary>
        public override float CurrHealth 
        {
            get 
            {
                return currHealth;
            }
            set
            {
                currHealth = value;
                ChangedHealth();
            }
        }

        public override float MaxHealth 
        {
            get
            {
                return health;
            }
            set
            {
                health = value;
            }
        }



        private void Start()
        {
            agent = GetComponentInChildren<NavMeshAgent>();
            agent.speed = speed;
            animator = GetComponent<Animator>();

            timerAttack = GetComponent<Timer>();
            eatableBot = GetComponentInChildren<EatableBot>(); 

            // Hashed once so animator calls avoid string lookups every frame.
            animSpeed = Animator.StringToHash("Speed");
            animDeath = Animator.StringToHash("Death");
            animAttck = Animator.StringToHash("Attack");
            animRandAttck = Animator.StringToHash("RandAttack"); 

            currentState = State.Idle;

            // Squared so range checks can compare sqrMagnitude without a square root; for example,
            // an attackRangeDist of 3 gives 9.
            attackRangeSqrDist = attackRangeDist * attackRangeDist;
            pursueRangeSqrDist = pursueRangeDist * pursueRangeDist;
            timerAttack.Cooldown = 2.0f;

            // Unity runs OnEnable before Start, so on first activation this replaces OnEnable's
            // null and the bot targets the player. On later reuses from the pool, enemy stays null
            // until GetHit assigns the damager.
            enemy = FindObjectOfType<Player>();

            groundAndWaterMask = waterMask | groundMask;
        }

        /// <summary>
        /// Runs on every enable, including pool reuse, restoring full health and forgetting the
        /// last target.
        /// </summary>
        protected virtual void OnEnable()
        {
            CurrHealth = health;

            enemy = null;  
        }

        IEnumerator EnableAgent()
        { 
            yield return null; 
            agent.updatePosition = true; 
        }
         

        protected virtual void OnDisable()
        {
            StopAllCoroutines(); 
        }

        /// <summary>
        /// Within pursue range: Attacking ends the frame untouched; inside attack range with the
        /// cooldown ready, Attack starts; outside attack range, Pursue runs; inside attack range
        /// while cooling down, the state is left as is. Without an enemy in range, Move is
        /// reapplied every frame.
        /// </summary>
        private void Update()
        {
            if (Dead)
                return;
            bool pursue = enemy != null && IsInPursueRange();
            if (enemy != null && pursue)
            {
                bool inAttack = IsInAttackRange();
                if (currentState == State.Attacking)
                    return;

                if (inAttack && CanAttack())
                {
                    SetState(State.Attack);
                }
                else if (!inAttack)
                {
                    if (pursue)
                        SetState(State.Pursue);
                }
            }
            else
            {
                SetState(State.Move);
            }
        }



        private bool IsInPursueRange()
        {
            if ((enemy.Position.position - transform.position).sqrMagnitude < pursueRangeSqrDist)
                return true;
            return false;
        }

        /// <summary>
        /// A true result also restarts the cooldown, so this must be called only when a bite will
        /// actually happen.
        /// </summary>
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
                return true;
            return false;
        }




        /// <summary>
        /// Move and Pursue are re-entered every frame, so those cases refresh speed, animation and
        /// destination continuously rather than once.
        /// </summary>
        private void SetState(State newState)
        {
            currentState = newState;
            switch (newState)
            {
                case State.Idle:
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        agent.isStopped = true; 
                    animator.SetFloat(animSpeed, 0.0f);
                    break;
                case State.Move:
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                    {
                        agent.isStopped = false;
                    }
                    // Undoes the doubled speed that Pursue may have set.
                    agent.speed = speed;
                    animator.SetFloat(animSpeed, agent.velocity.magnitude);
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                    {
                        // A new wander target is picked only near arrival: under 4 units left
                        // triggers a pick up to 20 units away.
                        if (agent.remainingDistance < 4)
                        {
                            agent.SetDestination(FindNewDestination(20));
                        }
                    }
                    break;
                case State.Pursue:
                    agent.isStopped = false;
                    agent.speed = speed * 2;
                    animator.SetFloat(animSpeed, agent.velocity.magnitude);
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                    {
                        // Repaths to the enemy's current position on every frame of pursuit.
                        agent.SetDestination(enemy.Position.position);
                    } 
                    break;
                case State.Attack:
                    agent.isStopped = true;
                    Attack(damage);
                    transform.LookAt(enemy.Position);
                    // Keeps only yaw so the bot doesn't tilt toward a target above or below it.
                    transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
                    animator.SetTrigger(animAttck);
                    // The integer overload excludes the maximum, so the variant is 0 to 3.
                    animator.SetInteger(animRandAttck, Random.Range(0, 4));     
                    animator.SetFloat(animSpeed, 0.0f);
                    SetState(State.Attacking);
                    break;
                case State.Attacking: 
                    StartCoroutine(Attacking());
                    break;
                case State.Death:
                    // The eatable part is told of the death, and the Death coroutine then waits
                    // before returning the corpse.
                    agent.isStopped = true;
                    animator.SetTrigger(animDeath);
                    if (eatableBot != null) {  
                        eatableBot.Dead(); 
                    }
                    StartCoroutine(Death());
                    break;
            }
        }

        /// <summary>
        /// Takes a random point up to range units away (on a sphere, so height varies too), snaps
        /// it to the nearest NavMesh point, and casts down from height 60 to see what lies there.
        /// The first sample over ground is returned. Otherwise up to five more samples are tried,
        /// and the last one is returned whether or not it passed.
        /// </summary>
        private Vector3 FindNewDestination(float range)
        { 
            Vector3 finalPosition = Random.onUnitSphere * range;
            finalPosition += transform.position;

            NavMeshHit myNavHit;
            NavMesh.SamplePosition(finalPosition, out myNavHit, range, -1);

            RaycastHit hit;
            Vector3 pos = myNavHit.position;
            var startPoint = new Vector3(pos.x, 60, myNavHit.position.z);

            // A 200-unit ray from y = 60 reaches y = -140; trigger colliders count as hits.
            if (Physics.Raycast(startPoint, Vector3.down, out hit, 200f, groundAndWaterMask, QueryTriggerInteraction.Collide))
            {
                int layerHit = hit.transform.gameObject.layer;

                // True only when the hit layer's bit is already set in groundMask; a water hit
                // fails here.
                if (groundMask == (groundMask | (1 << layerHit)))
                {
                    return myNavHit.position;
                }
            }
            for (int i = 0; i < 5; i++)
            {
                finalPosition = Random.onUnitSphere * range;
                finalPosition += transform.position;

                NavMesh.SamplePosition(finalPosition, out myNavHit, range, -1);

                pos = myNavHit.position;
                startPoint = new Vector3(pos.x, 60, myNavHit.position.z);
                if (Physics.Raycast(startPoint, Vector3.down, out hit, 200f, groundAndWaterMask, QueryTriggerInteraction.Collide))
                {
                    int layerHit = hit.transform.gameObject.layer;

                    if (groundMask == (groundMask | (1 << layerHit)))
                    {
                        break;
                    }
                }
            }
            return myNavHit.position;
        }

        /// <summary>
        /// Holds Attacking for 1.5 s, then sets Idle so Update can choose again on the next frame.
        /// </summary>
        private IEnumerator Attacking()
        {
            yield return new WaitForSeconds(1.5f);
            SetState(State.Idle);
        }

        /// <summary>
        /// The corpse stays for 20 s before going back to the pool; Eaten cancels this wait.
        /// </summary>
        protected virtual IEnumerator Death()
        {
            yield return new WaitForSeconds(20.0f);
            spawner.ReturnInPull(this);
        }

        /// <summary>
        /// Ignored once dead. The first damager becomes the enemy if none is set, so a pooled bot
        /// fights back when hit.
        /// </summary>
        public void GetHit(IDamagable damager, float damage)
        {
            if (!Dead)
            {
                if (enemy == null)
                {
                    enemy = damager;
                }
                CurrHealth -= damage;
                spawner.popup.Show(transform.position + Vector3.up, damage.ToString(), Color.red, 2.0f);
                if (Dead)
                {
                    // Picks a random clip from the array; two random factors between 0.8 and 1.2
                    // vary playback.
                    SoundController.Instance.Play(soundOnDie[Random.Range(0, soundOnDie.Length)],
                        Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
                    SetState(State.Death);
                    // Rewards go out only on the killing hit, since later hits fail the Dead
                    // check.
                    GameState.instance.AddXpToPlayer(xp);
                    spawner.popup.ShowXp(transform.position + Vector3.up*2, xp.ToString(), 2.0f);
                    GameState.instance.AddScores(15);
                    GameState.instance.AddBotKilled(gameObject.name);
                }
                else
                {
                    SoundController.Instance.Play(soundOnGetHit[Random.Range(0, soundOnGetHit.Length)],
                        Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
                }
            }
        }

        /// <summary>
        /// Damage lands at once, and the bite sound follows 0.8 s later through PlaySound.
        /// </summary>
        private void Attack(float damage)
        {
            spawner.popup.Show(enemy.Position.position + Vector3.up, damage.ToString(), Color.red, 2.0f);
            enemy.GetHit(this, damage);
            StartCoroutine(PlaySound());
        }

        private IEnumerator PlaySound()
        {
            yield return new WaitForSeconds(0.8f);
            SoundController.Instance.Play(ATTACK_SND, Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }
    }
}

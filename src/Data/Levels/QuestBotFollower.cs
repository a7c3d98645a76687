/*
 * A companion that follows the player, attacks whatever the player's three attack triggers report,
 * and stops when its own health runs out. Start takes the player and the triggers from GameState,
 * subscribes FindEnemy to each trigger and enters Follow. FindEnemy moves it to Attack, where a
 * coroutine closes in and hits once a second until the enemy is dead or null, then falls back to
 * Follow. A separate loop warps the companion behind the player whenever it is more than 120 units
 * away. SetState ignores a request for the state already held, so each transition's side effects
 * run once.
 */
using System.Collections;
using System.Collections.Generic;
using VallaTra.Game;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace VallaTra.Data.Levels
{
    public class QuestBotFollower : MonoBehaviour, IDamagable
    {
        public enum State
        {
            Follow,
            Attack,
            Dead,
            /// <summary>
            /// No is only the starting value. It has no case in SetState, and it keeps the first
            /// SetState(Follow) in Start from being skipped as a repeat.
            /// </summary>
            No,
        }

        public float maxHealth = 10;
        public float health = 10;
        public float damage = 1;

        private AnimalAIControl animalAI;
        private Transform playerTransform;
        private NavMeshAgent agent;
        private Animal animal;

        private AttackTrigger playerAttackTrigger1;
        private AttackTrigger playerAttackTrigger2;
        private AttackTrigger playerAttackTrigger3;

        [SerializeField] private float attackRangeDist = 4f;

        private State currentState;

        private IDamagable enemy;
        private Coroutine attackEnemyCoroutine;

        /// <summary>
        /// Square of attackRangeDist, set in Start so that range checks can compare sqrMagnitude
        /// without a square root; the default 4 gives 16.
        /// </summary>
        private float attackRangeSqrDist;

        public Transform Position => transform;

        public bool IsDead => health <= 0;

        private void Start()
        {
            // Overwrites any inspector value of health with maxHealth.
            health = maxHealth;

            animalAI = GetComponent<AnimalAIControl>();
            animal = GetComponent<Animal>();
            agent = GetComponentInChildren<NavMeshAgent>();

            attackRangeSqrDist = attackRangeDist * attackRangeDist;

            playerTransform = Game.GameState.instance.player.transform;
            playerAttackTrigger1 = Game.GameState.instance.playerAttackTrigger1;
            playerAttackTrigger2 = Game.GameState.instance.playerAttackTrigger2;
            playerAttackTrigger3 = Game.GameState.instance.playerAttackTrigger3;

            currentState = State.No;

            SetState(State.Follow);

            playerAttackTrigger1.EnemyAttacked += FindEnemy;
            playerAttackTrigger2.EnemyAttacked += FindEnemy;
            playerAttackTrigger3.EnemyAttacked += FindEnemy;

            // The distance check first runs after a 10 s wait, then every second; the Teleport
            // call below also covers the first frame.
            StartCoroutine(GoToPlayer());

            Teleport();
        }

        private IEnumerator GoToPlayer()
        {
            yield return new WaitForSeconds(10f);
            while (gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(1);
                Teleport();
            }
        }

        private void Teleport()
        {
            // Example: the player is 150 units away, so the companion is placed 4 units behind and
            // 3 above the player. agent.Warp moves the NavMeshAgent to the same spot so it does
            // not pull the body back.
            if (Vector3.Distance(playerTransform.position, transform.position) > 120)
            {
                transform.position = playerTransform.position + playerTransform.forward * -4f + Vector3.up * 3;
                agent.Warp(transform.position);
                animal.SwimKostil = false;
            }
        }

        /// <summary>
        /// A companion enabled again after Start subscribes to the player triggers and starts its
        /// distance check again; an attack cut off by the disable ends in Follow.
        /// </summary>
        private void OnEnable()
        {
            // OnEnable runs before Start on the first enable, when the trigger fields are still
            // null. Start does the subscribing then, so it is not done twice.
            if (playerAttackTrigger1 == null) { return; }
            playerAttackTrigger1.EnemyAttacked += FindEnemy;
            playerAttackTrigger2.EnemyAttacked += FindEnemy;
            playerAttackTrigger3.EnemyAttacked += FindEnemy;
            StartCoroutine(GoToPlayer());
            if (currentState == State.Attack) { SetState(State.Follow); }
        }

        private void OnDisable()
        {
            playerAttackTrigger1.EnemyAttacked -= FindEnemy;
            playerAttackTrigger2.EnemyAttacked -= FindEnemy;
            playerAttackTrigger3.EnemyAttacked -= FindEnemy;
            // Stops both the distance loop and any running GetCloserAndAttack.
            StopAllCoroutines();
        }

        /// <summary>
        /// Follow stops the attack coroutine, resumes the agent and retargets the player. Attack
        /// starts GetCloserAndAttack and resumes the agent. Dead stops the attack and halts the
        /// agent. isStopped is only set while the agent is enabled and on a NavMesh, because a
        /// NavMeshAgent rejects it otherwise.
        /// </summary>
        private void SetState(State state)
        {
            switch (state)
            {
                case State.Follow:
                    if (currentState != State.Follow)
                    {
                        currentState = State.Follow;
                        if (attackEnemyCoroutine != null) { StopCoroutine(attackEnemyCoroutine); }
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
                        if (attackEnemyCoroutine != null) { StopCoroutine(attackEnemyCoroutine); }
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
            // Needs enemy to be non-null; it is only called from the loop that checks this.
            if ((enemy.Position.position - transform.position).sqrMagnitude < attackRangeSqrDist)
            {
                return true;
            }
            return false;
        }

        private IEnumerator GetCloserAndAttack()
        {
            // One WaitForSeconds instance is reused on every pass of the loop.
            var delay = new WaitForSeconds(1);
            // One action per second. In range, the companion faces the enemy, deals damage and
            // sets Attack1 for the animation; out of range, it steers the AI toward the enemy.
            while (enemy != null && !enemy.IsDead)
            {
                if (IsInAttackRange())
                {
                    transform.LookAt(enemy.Position);

                    enemy.GetHit(this, damage);

                    animal.Attack1 = true;
                }
                else
                {
                    animalAI.SetTarget(enemy.Position);
                }

                yield return delay;
            }
            // Reached once the enemy is null or dead. A companion that has died stays in Dead
            // instead of going back to Follow.
            if (!IsDead)
            {
                SetState(State.Follow);
            }
        }

        /// <summary>
        /// Called by any of the three player triggers. The enemy is stored even when it is already
        /// dead, and a living companion then goes back to Follow. A report that arrives while
        /// already in Attack only swaps the stored enemy, and the running loop picks up the new one
        /// on its next pass.
        /// </summary>
        private void FindEnemy(IDamagable enemy)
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

        /// <summary>
        /// Health has no floor and can go negative. The first hit that takes it to 0 or below
        /// switches to Dead; later hits ask for Dead again, which does nothing.
        /// </summary>
        public void GetHit(IDamagable damager, float damage)
        {
            health -= damage;
            if (IsDead)
            {
                SetState(State.Dead);
            }
        }
    }
}

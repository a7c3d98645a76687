/*
 * Drives a physics-based character from input flags that other code sets on it (Horizontal,
 * Vertical, Jump, Attack), choosing each frame between attacking, moving, idling and jumping, and
 * only while grounded. Attacks go through CharacterDamager, which hits one living target inside
 * its trigger. Incoming hits lower the health held in CharacterStats. Two coroutine timers block
 * repeat attacks for 0.5 s and repeat jumps for 0.8 s. Update relies on the components fetched in
 * Awake.
 */
using System.Collections;
using UnityEngine;
using VallaTra.Sound;

namespace VallaTra.Game
{
    public class Character : MonoBehaviour, IControlable, IDamagable
    {
        public float Horizontal { get; set; }
        public float Vertical { get; set; }
        public bool Fly { get; set; }
        public bool Jump { get; set; }
        public bool Attack { get; set; }
        public Transform Position => transform;
        public bool IsDead => stats.Health <= 0;
        public bool IsGrounded
        {
            get
            {
                // The character counts as grounded when any probe point's 0.15-unit sphere touches
                // groundMask, with trigger colliders ignored. With no probe points it is never
                // grounded, so Update then runs none of its branches.
                for (int i = 0; i < checkGroundPos.Length; i++)
                {
                    if (Physics.CheckSphere(checkGroundPos[i].position, 0.15f, groundMask, QueryTriggerInteraction.Ignore))
                        return true;
                }
                return false;
            }
        }

        [Space]
        [SerializeField] private CharacterDamager damager;
        [SerializeField] private LayerMask groundMask;
        [SerializeField] private Transform[] checkGroundPos;

        private ChracterAnimator animator;
        private Rigidbody rb;
        private CharacterStats stats;
        private bool justJumped;
        private bool justAttacked;
        private const string GET_HIT_SOUND = "get_hit";
        private const string JUMP_SOUND = "jump";
        private readonly string[] ATTACK_SOUNDS = new string[] { "robotAttack" };
        public bool grounded;

        private void OnDrawGizmos()
        {
            // This editor-only line runs from one unit above the origin to 0.3 units below it; the
            // ground check does not use it.
            Gizmos.DrawLine(transform.position + transform.up, transform.position + transform.up - transform.up * 1.3f);
        }

        public void GetHit(IDamagable damager, float damage)
        {
            // Health is not clamped here, so it can go below zero; IsDead treats any value at or
            // below zero as dead.
            stats.Health -= damage;
            SoundController.Instance.Play(GET_HIT_SOUND, Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }

        internal void AddHealth(float amount)
        {
            stats.Health += amount;
        }

        void Awake()
        {
            rb = GetComponent<Rigidbody>();
            stats = GetComponent<CharacterStats>();
            animator = GetComponent<ChracterAnimator>();
            // This replaces any damager assigned in the inspector with the first CharacterDamager
            // found on this object or its children.
            damager = GetComponentInChildren<CharacterDamager>();
        }

        public void Update()
        {
            grounded = IsGrounded;

            // During the attack cooldown nothing below runs, so the character neither moves nor
            // changes animation for 0.5 s.
            if (justAttacked) return;
            
            // Attack and Jump are cleared only when their own branch fires. A request made in the
            // air or during a cooldown stays pending and fires once it can; Move and Idle both
            // step aside while Jump is set.
            if (Attack && grounded)
            {
                Attack = false;
                justAttacked = true;
                StartCoroutine(JustAttackedCooldown());
                animator.SetState(ChracterAnimator.State.Attack);
                damager.Attack(this, stats.Damage);
                SoundController.Instance.Play(ATTACK_SOUNDS[Random.Range(0, ATTACK_SOUNDS.Length)],
                    Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
            }
            else if ((Mathf.Abs(Vertical) > 0.2f || Mathf.Abs(Horizontal) > 0.2f)
                && grounded && !Attack && !Jump && !justJumped)
            {
                Move(Vertical, Horizontal);
                animator.SetState(ChracterAnimator.State.Move);
            }
            else if (Mathf.Abs(Vertical) <= 0.2f && Mathf.Abs(Horizontal) <= 0.2f && grounded
                && !Attack && !Jump && !justJumped)
            {
                animator.SetState(ChracterAnimator.State.Idle);
            }
            else if (Jump && grounded && !justJumped)
            {
                Jump = false;
                justJumped = true;
                StartCoroutine(JustJumpedCooldown());
                // The direction is forward plus twice up, normalized: (0, 2, 1)/√5 ≈ (0, 0.89,
                // 0.45) in local space. A JumpForce of 10 therefore gives an impulse of about 8.9
                // up and 4.5 forward.
                rb.AddForce((transform.forward + transform.up * 2).normalized * stats.JumpForce, ForceMode.Impulse);
                animator.SetState(ChracterAnimator.State.InAir);
                SoundController.Instance.Play(JUMP_SOUND, Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
            }
        }

        private IEnumerator JustJumpedCooldown()
        {
            yield return new WaitForSeconds(0.8f);
            justJumped = false;
        }

        private IEnumerator JustAttackedCooldown()
        {
            yield return new WaitForSeconds(0.5f);
            justAttacked = false;
        }

        void Move(float vertical, float horizontal)
        {
            // The Vector3 becomes a Vector4 with w = 0, so the matrix turns local forward into a
            // world direction without translation. Velocity is replaced outright, vertical part
            // included.
            rb.velocity = transform.localToWorldMatrix * new Vector3(0, 0, vertical * stats.Speed);
            if (Mathf.Abs(horizontal) > 0.25f)
            {
                // The turn rate is 90 degrees per second at full input; for example, horizontal
                // 0.5 gives 45 degrees per second. Input between 0.2 and 0.25 reaches Move but
                // does not turn the character.
                rb.MoveRotation(transform.rotation * Quaternion.AngleAxis(90 * Time.deltaTime * horizontal, transform.up));
            }
        }
    }
}

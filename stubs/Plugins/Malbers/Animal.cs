// Stand-in for the Malbers animal controller's Animal: life, attack strength, the gait speed sets,
// swim/attack/jump/sprint states, and movement of its object on the ground plane from the input
// that MalbersInput gives it. Its Animator (if any) gets the bools "Attack1" and "Jump" when
// those states change, so animation events tied to them fire.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MalbersAnimations
{
    // One gait. The animation's own pace (rootMotion, units per second at animator speed 1)
    // stands in for root motion: the gait moves at rootMotion * animator + position.
    [Serializable]
    public class Speeds
    {
        public float position;
        public float animator = 1f;
        public float rootMotion;

        public Speeds()
        {
        }

        public Speeds(float rootMotion)
        {
            this.rootMotion = rootMotion;
        }

        internal float Value => rootMotion * animator + position;
    }

    public class Animal : MonoBehaviour
    {
        public float life = 100f;
        public float attackStrength = 10f;
        public Speeds walkSpeed = new Speeds(1.5f);
        public Speeds trotSpeed = new Speeds(3f);
        public Speeds runSpeed = new Speeds(6f);
        public Speeds swimSpeed = new Speeds(1.5f);
        public float turnSpeed = 360f;
        public float attackTime = 0.5f;
        public float jumpTime = 0.6f;
        public bool SwimKostil;

        private Vector3 movementInput;
        private bool attack1;
        private bool jump;
        private float attackTimeLeft;
        private float jumpTimeLeft;
        private Animator animator;

        // Targets already hit by the attack under way, shared by all of this animal's AttackTriggers.
        internal readonly HashSet<object> hitInThisAttack = new HashSet<object>();

        public bool Swim { get; set; }

        // Held sprint: the run gait.
        public bool Sprint { get; set; }

        // Setting it true starts an attack that lasts attackTime; true again during it changes nothing.
        public bool Attack1
        {
            get => attack1;
            set
            {
                if (value == attack1)
                {
                    return;
                }
                attack1 = value;
                if (value)
                {
                    attackTimeLeft = attackTime;
                    hitInThisAttack.Clear();
                }
                SetAnimatorBool("Attack1", value);
            }
        }

        public bool Jump
        {
            get => jump;
            set
            {
                if (value == jump)
                {
                    return;
                }
                jump = value;
                if (value)
                {
                    jumpTimeLeft = jumpTime;
                }
                SetAnimatorBool("Jump", value);
            }
        }

        // x: right, z: forward, in world space on the ground plane; zero stands still.
        public void Move(Vector3 move)
        {
            movementInput = new Vector3(move.x, 0f, move.z);
        }

        private void SetAnimatorBool(string name, bool value)
        {
            if (animator == null)
            {
                animator = GetComponentInChildren<Animator>();
            }
            if (animator != null)
            {
                animator.SetBool(name, value);
            }
        }

        private void Update()
        {
            if (attack1)
            {
                attackTimeLeft -= Time.deltaTime;
                if (attackTimeLeft <= 0f)
                {
                    Attack1 = false;
                }
            }
            if (jump)
            {
                jumpTimeLeft -= Time.deltaTime;
                if (jumpTimeLeft <= 0f)
                {
                    Jump = false;
                }
            }

            float amount = Mathf.Clamp01(movementInput.magnitude);
            if (amount < 0.01f)
            {
                return;
            }

            Quaternion look = Quaternion.LookRotation(movementInput);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, look, turnSpeed * Time.deltaTime);

            Speeds gait = Swim ? swimSpeed : Sprint ? runSpeed : amount > 0.5f ? trotSpeed : walkSpeed;
            Vector3 forward = transform.forward;
            forward.y = 0f;
            transform.position += forward.normalized * (gait.Value * Time.deltaTime);
        }
    }
}

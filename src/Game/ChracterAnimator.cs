/*
 * Turns a requested State into writes on the Animator of the same GameObject, using hashed
 * parameter IDs computed once per instance. Move reads its Speed and Turn values from the sibling
 * IControlable. The Attacking, Running and Jumping bools act as guards, so their triggers fire
 * only when a state is entered and not on every repeated SetState call. Start assigns both
 * components, so SetState must not run before Start.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class ChracterAnimator : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start and read only by the Move case.
        /// </summary>
        private IControlable controlable = null;
        private Animator animator = null;

        /// <summary>
        /// Receives a random variant index: 0–4 for Idle and InAir and 0–2 for Attack, because the
        /// integer Random.Range excludes its upper bound.
        /// </summary>
        private readonly int rndIntHash = Animator.StringToHash("Rnd");
        private readonly int speedFloatHash = Animator.StringToHash("Speed");
        private readonly int turnFloatHash = Animator.StringToHash("Turn");
        private readonly int deadBoolHash = Animator.StringToHash("Dead");
        private readonly int attackingBoolHash = Animator.StringToHash("Attacking");
        private readonly int runningBoolHash = Animator.StringToHash("Running");
        private readonly int jumpingBoolHash = Animator.StringToHash("Jumping");
        private readonly int deathBoolHash = Animator.StringToHash("Death");
        private readonly int attackTriggerHash = Animator.StringToHash("Attack");
        private readonly int getHitTriggerHash = Animator.StringToHash("GetHit");
        private readonly int runTriggerHash = Animator.StringToHash("Run");
        private readonly int jumpTriggerHash = Animator.StringToHash("Jump");

        public enum State
        {
            Idle,
            Move,
            Attack,
            Death,
            Hit,
            InAir
        }

        private void Start()
        {
            // Both lookups happen here rather than in Awake, so animator stays null until Start
            // has run.
            controlable = GetComponent<IControlable>();
            animator = GetComponent<Animator>();
            // Death is written as a bool, so the controller parameter "Death" must be a bool for
            // this to take effect.
            animator.SetBool(deathBoolHash, false);
        }

        /// <summary>
        /// Each case clears the flags that belong to the other states and sets its own. This makes
        /// the method safe to call repeatedly, for example every frame, because the bool checks
        /// decide whether a trigger fires.
        /// </summary>
        public void SetState(State state) 
        {
            switch(state)
            {
                case State.Idle:
                    {
                        animator.SetInteger(rndIntHash, UnityEngine.Random.Range(0, 5));
                        animator.SetFloat(speedFloatHash, 0.0f);
                        animator.SetFloat(turnFloatHash, 0.0f);
                        animator.SetBool(attackingBoolHash, false);
                        animator.SetBool(runningBoolHash, false);
                        animator.SetBool(jumpingBoolHash, false);
                        break;
                    }
                case State.InAir:
                    {
                        animator.SetInteger(rndIntHash, UnityEngine.Random.Range(0, 5));
                        animator.SetFloat(speedFloatHash, 0.0f);
                        animator.SetFloat(turnFloatHash, 0.0f);
                        animator.SetBool(attackingBoolHash, false);
                        animator.SetBool(runningBoolHash, false);                      
                        animator.SetTrigger(jumpTriggerHash);

                        if(!animator.GetBool(jumpingBoolHash))
                        {    
                            animator.SetTrigger(jumpTriggerHash);
                        }

                        // Jumping stays true until another state clears it, and every other case
                        // sets it to false.
                        animator.SetBool(jumpingBoolHash, true);                       
                        break;
                    }
                case State.Move:
                    {                     
                        // Raw axis values from the controllable are passed on unchanged, so Speed
                        // and Turn follow the input directly.
                        animator.SetFloat(speedFloatHash, controlable.Vertical);
                        animator.SetFloat(turnFloatHash, controlable.Horizontal);
                        animator.SetBool(attackingBoolHash, false);

                        // Run fires only on the first Move call after any state that cleared
                        // Running. Later Move calls only refresh Speed and Turn.
                        if(!animator.GetBool(runningBoolHash))
                        {    
                            animator.SetTrigger(runTriggerHash);
                        }

                        animator.SetBool(runningBoolHash, true);
                        animator.SetBool(jumpingBoolHash, false);
                        break;
                    }
                case State.Attack:
                    {
                        // A new variant is picked on every Attack call, even while already
                        // attacking, but the Attack trigger below fires only on entry.
                        animator.SetInteger(rndIntHash, UnityEngine.Random.Range(0, 3));
                        animator.SetFloat(speedFloatHash, 0.0f);
                        animator.SetFloat(turnFloatHash, 0.0f);
                        animator.SetBool(runningBoolHash, false);
                        animator.SetBool(jumpingBoolHash, false);

                        if(!animator.GetBool(attackingBoolHash))
                        {    
                            animator.SetTrigger(attackTriggerHash);
                        }
                        
                        animator.SetBool(attackingBoolHash, true);
                        break;
                    }
                case State.Death:
                    {
                        // Death fires no trigger and leaves Speed and Turn as they were. No case
                        // sets Death back to false; only Start resets it.
                        animator.SetBool(deathBoolHash, true);
                        animator.SetBool(runningBoolHash, false);
                        animator.SetBool(jumpingBoolHash, false);
                        animator.SetBool(attackingBoolHash, false);
                        break;
                    }
                case State.Hit:
                    {
                        animator.SetFloat(speedFloatHash, 0.0f);
                        animator.SetFloat(turnFloatHash, 0.0f);
                        animator.SetBool(attackingBoolHash, false);
                        animator.SetBool(runningBoolHash, false);
                        // GetHit has no guard, so each Hit call sets the trigger again, and it
                        // stays set until the Animator consumes it.
                        animator.SetTrigger(getHitTriggerHash);
                        animator.SetBool(jumpingBoolHash, false);
                        break;
                    }
            }
        }
    }
}

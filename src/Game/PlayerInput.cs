/*
 * Each frame, reads two axes and three buttons through CrossPlatformInputManager and writes them
 * onto the IControlable of the same GameObject. The axes are forced to zero while Time.timeScale
 * is at or below 0.05. The buttons are polled with GetButtonDown and overwritten every frame, so
 * each one is true only on the frame it was pressed.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace VallaTra.Game
{
    public class PlayerInput : MonoBehaviour
    {        
        /// <summary>
        /// Looked up in Awake, and Update uses it without a null check.
        /// </summary>
        private IControlable controlableUnit = null;

        private const string jumpStr = "Jump";
        private const string attackStr = "Fire1";
        private const string flyStr = "Flying";

        private float horizontal = 0.0f;
        private float vertical = 0.0f;

        /// <summary>
        /// Public so the axis names can be changed per instance in the Inspector.
        /// </summary>
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";

        private void Awake()
        {
            controlableUnit = GetComponent<IControlable>();
        }

        private void Update()
        {
            horizontal = CrossPlatformInputManager.GetAxis(horizontalAxis);
            vertical = CrossPlatformInputManager.GetAxis(verticalAxis);

            // A timeScale of 0 or 0.05 zeroes movement, while 0.06 passes the axes through.
            if(Time.timeScale > 0.05f)
            {
                controlableUnit.Horizontal = horizontal;
                controlableUnit.Vertical = vertical;
            }
            else
            {
                controlableUnit.Horizontal = 0.0f;
                controlableUnit.Vertical = 0.0f;
            }
            
            GetButtonsInput();
        }

        /// <summary>
        /// Not gated by timeScale, so button presses still reach the unit while movement is zeroed.
        /// </summary>
        private void GetButtonsInput()
        {
            controlableUnit.Attack = CrossPlatformInputManager.GetButtonDown(attackStr);
            controlableUnit.Fly = CrossPlatformInputManager.GetButtonDown(flyStr);
            controlableUnit.Jump = CrossPlatformInputManager.GetButtonDown(jumpStr);
        }
    }
}

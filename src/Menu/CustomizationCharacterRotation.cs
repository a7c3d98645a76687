/*
 * Rotates a character display object about its local up axis while either of two hold buttons is
 * pressed. Both buttons' Pressed events go to one handler. A press stops any running spin
 * coroutine and starts one in that button's direction; a release stops it. The single handle in
 * StartRotationCr means pressing the other button takes over the spin rather than adding a second
 * one.
 */
using VallaTra.Utils;
using System.Collections;
using UnityEngine;

namespace VallaTra.Menu
{
    namespace Customization
    {
        public class CustomizationCharacterRotation : MonoBehaviour
        {
            [SerializeField]
            private Transform rotationObj;
            [SerializeField]
            private float rotationSpeed;
            [SerializeField]
            private EventTriggerCallbacks rightButton;
            [SerializeField]
            private EventTriggerCallbacks leftButton;
            private bool rightDown;
            private bool leftDown;

            /// <summary>
            /// Handle of the latest spin coroutine, stopped before a new one replaces it.
            /// </summary>
            private Coroutine StartRotationCr;
            private enum Rotate
            {
                Clockwise,
                Conterclockwise
            }

            private void Start()
            {
                // One handler serves both buttons and tells them apart by the sender argument.
                rightButton.Pressed += RotateButtonStateChanged;
                leftButton.Pressed += RotateButtonStateChanged;
            }

            private void OnDestroy()
            {
                // Removes the handlers added in Start so the buttons keep no reference to this
                // destroyed component.
                rightButton.Pressed -= RotateButtonStateChanged;
                leftButton.Pressed -= RotateButtonStateChanged;
            }

            private void RotateButtonStateChanged(EventTriggerCallbacks button, bool pressed)
            {
                // The right button maps to Conterclockwise (positive angle) and the left to
                // Clockwise (negative angle).
                if (button == rightButton && pressed)
                {
                    if(StartRotationCr != null)
                    {
                        StopCoroutine(StartRotationCr);
                    }
                    StartRotationCr = StartCoroutine(StartRotation(Rotate.Conterclockwise));
                }
                else if (button == rightButton && pressed == false)
                {
                    // Releasing either button stops whatever spin is running, even one the other
                    // button started.
                    if (StartRotationCr != null)
                    {
                        StopCoroutine(StartRotationCr);
                    }
                }
                else if (button == leftButton && pressed)
                {
                    if (StartRotationCr != null)
                    {
                        StopCoroutine(StartRotationCr);
                    }
                    StartRotationCr = StartCoroutine(StartRotation(Rotate.Clockwise));
                }
                else if (button == leftButton && pressed == false)
                {
                    if (StartRotationCr != null)
                    {
                        StopCoroutine(StartRotationCr);
                    }
                }
            }



            /// <summary>
            /// Runs until stopped from outside, advancing once per frame via yield return null.
            /// </summary>
            private IEnumerator StartRotation(Rotate direction)
            {
                while (true)
                {
                    switch (direction)
                    {
                        case Rotate.Conterclockwise:
                            // Both directions step by the frame's unscaled time, as the game is
                            // paused while the menu is open, so rotationSpeed is degrees a second.
                            rotationObj.Rotate(Vector3.up, Time.unscaledDeltaTime * rotationSpeed);
                            break;
                        case Rotate.Clockwise:
                            // The negated angle turns the other way at the same speed; for
                            // example, a rotationSpeed of 90 gives a quarter turn per second held,
                            // about 1.5 degrees a frame at 60 frames per second.
                            rotationObj.Rotate(Vector3.up, -Time.unscaledDeltaTime * rotationSpeed);
                            break;
                    }
                    yield return null;
                }
            }
        }
    }
}

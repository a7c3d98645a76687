/*
 * Makes a touch area act as a floating joystick. A press moves the joystick, its StartPosition and
 * the back image to the touch point, at z 0. Drag and release events are forwarded unchanged to
 * the joystick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

namespace VallaTra.Utils
{
    public class JoystickTouchArea : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public Joystick joystick;
        public Transform backJoystick;

        public void OnPointerDown(PointerEventData data)
        {
            joystick.transform.position = new Vector3(data.position.x, data.position.y, 0);
            joystick.StartPosition = new Vector3(data.position.x, data.position.y, 0);
            backJoystick.position = new Vector3(data.position.x, data.position.y, 0);
        }

        public void OnDrag(PointerEventData data)
        {
            joystick.OnDrag(data);
        }

        public void OnPointerUp(PointerEventData data)
        {
            joystick.OnPointerUp(data);
        }
    }
}

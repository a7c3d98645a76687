// Stand-in for Standard Assets' on-screen Joystick: dragging moves its knob (its own transform)
// up to MovementRange from StartPosition and sets the Horizontal/Vertical virtual axes to the
// offset divided by MovementRange; releasing puts the knob back and zeroes both axes.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class Joystick : MonoBehaviour
    {
        private const int MovementRange = 100;

        public Vector3 StartPosition { get; set; }

        public void OnDrag(PointerEventData data)
        {
            Vector3 offset = new Vector3(data.position.x - StartPosition.x, data.position.y - StartPosition.y, 0f);
            offset = Vector3.ClampMagnitude(offset, MovementRange);
            transform.position = StartPosition + offset;
            CrossPlatformInputManager.SetAxis("Horizontal", offset.x / MovementRange);
            CrossPlatformInputManager.SetAxis("Vertical", offset.y / MovementRange);
        }

        public void OnPointerUp(PointerEventData data)
        {
            transform.position = StartPosition;
            CrossPlatformInputManager.SetAxis("Horizontal", 0f);
            CrossPlatformInputManager.SetAxis("Vertical", 0f);
        }
    }
}

// Stand-in for Standard Assets' on-screen Joystick: dragging moves its knob (its own transform)
// up to MovementRange from StartPosition and sets the Horizontal/Vertical virtual axes to the
// offset divided by MovementRange; releasing puts the knob back and zeroes both axes.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class Joystick : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
    {
        public int MovementRange = 100;
        public string horizontalAxisName = "Horizontal";
        public string verticalAxisName = "Vertical";

        public Vector3 StartPosition { get; set; }

        private void Start()
        {
            StartPosition = transform.position;
        }

        public void OnDrag(PointerEventData data)
        {
            Vector3 offset = new Vector3(data.position.x - StartPosition.x, data.position.y - StartPosition.y, 0f);
            offset = Vector3.ClampMagnitude(offset, MovementRange);
            transform.position = StartPosition + offset;
            CrossPlatformInputManager.SetAxis(horizontalAxisName, offset.x / MovementRange);
            CrossPlatformInputManager.SetAxis(verticalAxisName, offset.y / MovementRange);
        }

        public void OnPointerDown(PointerEventData data)
        {
        }

        public void OnPointerUp(PointerEventData data)
        {
            transform.position = StartPosition;
            CrossPlatformInputManager.SetAxis(horizontalAxisName, 0f);
            CrossPlatformInputManager.SetAxis(verticalAxisName, 0f);
        }
    }
}

/*
 * Extends EventTrigger so that each pointer down raises Pressed with this component and true, and
 * each pointer up raises it with false. The events fire after the base trigger's own handling.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VallaTra.Utils
{
    public class EventTriggerCallbacks : EventTrigger, IPointerDownHandler, IPointerUpHandler
    {
        private Button button;

        public event Action<EventTriggerCallbacks, bool> Pressed;

        private void Awake()
        {
            button = GetComponent<Button>();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            Pressed?.Invoke(this, true);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            Pressed?.Invoke(this, false);
        }
    }
}

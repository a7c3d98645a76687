// Stand-in for Unity's UI, events and event system: buttons, texts, images, input fields, layout groups,
// UnityEvent with runtime and persistent (editor-wired) listeners, EventTrigger and the pointer handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>Listeners wired in the editor: a method by name on an object, copied (and re-pointed) with Instantiate.</summary>
        internal List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        internal void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var (target, method, args) in persistent.ToList())
            {
                if (target == null) continue;
                var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(x => x.Name == method).ToList();
                // Given no stored arguments, the listener is chosen by parameter count: the
                // event's own arguments are passed if any overload takes that many, otherwise none
                // are. Unity records the exact method signature and argument mode instead.
                var a = args.Length > 0 ? args : methods.Any(x => x.GetParameters().Length == dynamicArgs.Length) ? dynamicArgs : new object[0];
                var m = methods.FirstOrDefault(x => x.GetParameters().Length == a.Length);
                if (m == null) { Debug.LogError("No method " + method + " on " + target); continue; }
                try { m.Invoke(target, a); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => (remap(p.target), p.method, p.args)).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var l in listeners.ToList())
            {
                try { l(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg)
        {
            InvokePersistent(new object[] { arg });
            foreach (var l in listeners.ToList())
            {
                try { l(arg); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
    }

    /// <summary>
    /// This is an empty behaviour that routes no input, unlike Unity's, which raycasts and sends
    /// the pointer events.
    /// </summary>
    public class EventSystem : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    /// <summary>
    /// Only two of Unity's trigger types exist here, so EventTrigger reacts to pointer down and up
    /// alone.
    /// </summary>
    public enum EventTriggerType { PointerDown, PointerUp }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>Runs its entries' callbacks for the pointer events it receives.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.Where(t => t.eventID == id).ToList()) e.callback.Invoke(data);
        }
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font;
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        /// <summary>
        /// Unlike Unity's property, which clamps to 0 through 1, this plain field takes any value.
        /// </summary>
        public float fillAmount = 1;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>Whether a pointer may use it now: interactable, active and enabled.</summary>
        public virtual bool IsInteractable() => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // PointerEventData has no button field here, so any click counts. Unity's Button
            // ignores clicks other than the left button.
            if (IsInteractable()) onClick.Invoke();
        }
    }


    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent;
        public int characterLimit;
        public float caretBlinkRate = 0.85f;
        [SerializeField] string m_Text = "";

        /// <summary>Setting the text (cut to characterLimit) raises onValueChanged when it changes.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>
    /// The layout groups position no children, while Unity's arrange and size the children under
    /// them.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public bool childControlWidth;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}

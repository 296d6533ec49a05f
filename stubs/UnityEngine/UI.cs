// Stand-in for Unity's UI components (UnityEngine.UI), UnityEvent (UnityEngine.Events) and the event
// system namespace. Not the real engine: plain components holding values; nothing is drawn, and a
// Button's listeners run only when something calls onClick.Invoke() (the host decides when it is clickable).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added while the host builds a scene are the inspector's (persistent: kept by Instantiate
    /// and retargeted to the copy); those added later are runtime ones, which a copy does not get.
    /// </summary>
    public abstract class UnityEventBase
    {
        List<Delegate> persistent = new List<Delegate>(), runtime = new List<Delegate>();

        protected void Add(Delegate d) => (Engine.building ? persistent : runtime).Add(d);
        protected void Remove(Delegate d) => runtime.Remove(d);
        protected Delegate[] Calls => persistent.Concat(runtime).ToArray();
        public void RemoveAllListeners() => runtime.Clear();

        internal UnityEventBase CloneFor(Func<object, object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.runtime = new List<Delegate>();
            copy.persistent = persistent.Select(d => d.Target == null ? d : Delegate.CreateDelegate(d.GetType(), remap(d.Target), d.Method)).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction a in Calls) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        void OnEnable() => current = this;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum OriginHorizontal { Left, Right }

        float fill = 1;
        Sprite overrideSpr;
        public Sprite sprite { get; set; }
        /// <summary>Reads back the sprite shown: the override if set, else sprite.</summary>
        public Sprite overrideSprite { get => overrideSpr != null ? overrideSpr : sprite; set => overrideSpr = value; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
        /// <summary>
        /// Empty here, unlike Unity, where this resizes the RectTransform to the sprite's pixel
        /// size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        string value = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public string text
        {
            get => value;
            set { string v = value ?? ""; if (this.value == v) return; this.value = v; onValueChanged.Invoke(v); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }

    /// <summary>
    /// Only holds the values; unlike Unity's GridLayoutGroup, it never moves or resizes child
    /// RectTransforms.
    /// </summary>
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class RectMask2D : UIBehaviour { }
}

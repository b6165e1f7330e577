// Engine stand-in: UI components (Image, Text, Button) and UnityEvent, whose persistent calls
// (set in a prefab or scene file) survive Instantiate, re-targeted, while runtime listeners do not.
#nullable disable
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        internal sealed class PersistentCall
        {
            public Object target;
            public string method;
            public string argument;
        }

        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        internal void AddPersistentCall(Object target, string method, string argument) =>
            persistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument });

        public void Invoke()
        {
            foreach (var call in persistentCalls.ToArray())
                if (call.target) Engine.Call(call.target, call.method, call.argument, call.argument != null);
            foreach (var listener in listeners.ToArray())
            {
                try { listener(); }
                catch (System.Exception ex) { Engine.LogException(ex); }
            }
        }

        internal UnityEvent CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)System.Activator.CreateInstance(GetType());
            copy.persistentCalls = persistentCalls.Select(c => new PersistentCall
            {
                target = c.target != null && map.TryGetValue(c.target, out var t) ? t : c.target,
                method = c.method,
                argument = c.argument
            }).ToList();
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            // The stub sets sizeDelta straight to the sprite's pixel rect. Unity divides by the
            // pixels-per-unit ratio and also sets anchorMax to anchorMin.
            if (sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        /// <summary>
        /// The stub looks up the Image on the same object at each call. Unity's Button returns its
        /// target graphic cast to Image.
        /// </summary>
        public Image image => GetComponent<Image>();
    }
}

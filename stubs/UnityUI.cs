// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): the components keep
// their values and raise their events; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class ScrollRect : Behaviour
    {
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
        private float horizontal;

        /// <summary>
        /// Setting it moves the view and raises onValueChanged.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            get { return horizontal; }
            set
            {
                horizontal = value;
                // Raised at once with y fixed at 0; Unity raises onValueChanged in a later
                // LateUpdate once the content has moved, with the real vertical position.
                onValueChanged.Invoke(new Vector2(value, 0));
            }
        }
    }
}

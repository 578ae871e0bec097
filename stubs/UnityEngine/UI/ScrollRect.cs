// Stand-in for the Unity engine's UI ScrollRect: holds its content and scroll position (0..1 per axis).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 m_Position;
        public RectTransform content { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get { return m_Position; }
            // Unlike Unity, setting this moves no content; it only stores the value and raises
            // onValueChanged.
            set
            {
                if (value == m_Position) return;
                m_Position = value;
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition { get { return m_Position.x; } set { normalizedPosition = new Vector2(value, m_Position.y); } }
    }
}

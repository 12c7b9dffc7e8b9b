// Stand-in for the game engine's UI (Text, Image, CanvasScaler, ScrollRect) and event system.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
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
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }

    /// <summary>A scroll view: a one-finger drag moves its content; with inertia it coasts on and
    /// slows down by decelerationRate.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public Vector2 velocity;
        public bool inertia = true;
        public float elasticity = 0.1f;
        public float decelerationRate = 0.135f;
        public bool horizontal = true;
        public bool vertical = true;
        [NonSerialized] Vector2 lastTouch;
        [NonSerialized] bool dragging;

        // LateUpdate, so that a scroll view's own Update (PinchableScrollRect) does not hide it.
        void LateUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (content == null || dt <= 0) return;
            if (Input.touchCount == 1)
            {
                Vector2 touch = Input.GetTouch(0).position;
                if (dragging)
                {
                    Vector2 delta = touch - lastTouch;
                    if (!horizontal) delta.x = 0;
                    if (!vertical) delta.y = 0;
                    content.anchoredPosition += delta;
                    velocity = delta / dt;
                }
                dragging = true;
                lastTouch = touch;
                return;
            }
            dragging = false;
            if (!inertia)
            {
                velocity = Vector2.zero;
                return;
            }
            velocity = velocity * Mathf.Pow(decelerationRate, dt);
            if (velocity.magnitude < 1f) velocity = Vector2.zero;
            content.anchoredPosition += velocity * dt;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() { current = this; }

        /// <summary>Taps here never land on UI.</summary>
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        public bool IsPointerOverGameObject() { return false; }
    }
}

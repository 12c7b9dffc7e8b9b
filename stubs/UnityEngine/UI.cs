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

    /// <summary>A scroll view, as the engine's: a one-finger drag moves its content with the finger
    /// (a new press stops any coasting); with inertia the velocity follows the content's movement
    /// while dragged, and once let go the content coasts on, slowing by decelerationRate per second
    /// of real time; without inertia the velocity is 0 when not dragged. There are no viewport bounds
    /// here, so elasticity (the spring back past them) is kept but never needed.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public Vector2 velocity;
        public bool inertia = true;
        public float elasticity = 0.1f;
        public float decelerationRate = 0.135f;
        public bool vertical = true;
        [NonSerialized] Vector2 touchStart, contentStart, prevPosition;
        [NonSerialized] bool dragging;

        // LateUpdate, as in the engine, so that a scroll view's own Update (PinchableScrollRect)
        // does not hide it.
        void LateUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (content == null || dt <= 0) return;
            if (Input.touchCount == 1)
            {
                Vector2 touch = Input.GetTouch(0).position;
                if (!dragging)
                {
                    dragging = true;
                    velocity = Vector2.zero;
                    touchStart = touch;
                    contentStart = content.anchoredPosition;
                }
                Vector2 to = contentStart + (touch - touchStart);
                if (!vertical) to.y = content.anchoredPosition.y;
                content.anchoredPosition = to;
            }
            else dragging = false;

            if (dragging && inertia)
            {
                Vector2 now = (content.anchoredPosition - prevPosition) / dt;
                velocity = velocity + (now - velocity) * Mathf.Clamp01(dt * 10f);
            }
            else if (!dragging && !inertia) velocity = Vector2.zero;
            else if (!dragging && velocity != Vector2.zero)
            {
                velocity = velocity * Mathf.Pow(decelerationRate, dt);
                if (Mathf.Abs(velocity.x) < 1f) velocity.x = 0;
                if (Mathf.Abs(velocity.y) < 1f) velocity.y = 0;
                content.anchoredPosition += velocity * dt;
            }
            prevPosition = content.anchoredPosition;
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
    }
}

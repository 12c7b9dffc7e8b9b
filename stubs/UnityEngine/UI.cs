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

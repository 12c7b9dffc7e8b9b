// Stand-in for the touch-gesture add-on (DigitalRubyShared): a swipe recognizer that the
// FingersScript object, made on first use, feeds with the engine's touches every frame.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
    public struct GestureTouch
    {
        public int Id;
        public float X, Y;
        public GestureTouch(int id, float x, float y) { Id = id; X = x; Y = y; }
    }

    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; protected set; } = GestureRecognizerState.Possible;
        public event GestureRecognizerUpdated Updated;

        internal virtual void Process(List<GestureTouch> touches, Vector2 start) { }

        protected void Raise(GestureRecognizerState state, List<GestureTouch> touches)
        {
            State = state;
            Updated?.Invoke(this, touches);
        }

        internal void Reset() { State = GestureRecognizerState.Possible; }
    }

    public class SwipeGestureRecognizer : GestureRecognizer
    {
        /// <summary>How far, in inches of screen, one finger must move before the swipe begins.</summary>
        public float MinimumDistanceUnits = 0.5f;
        /// <summary>For a swipe bound to one direction, how many times the other axis it must be;
        /// the stand-in's swipes go any way (as src/ asks with 0), so it is only kept.</summary>
        public float DirectionThreshold = 1.5f;
        public float DistanceX { get; private set; }
        public float DistanceY { get; private set; }

        internal override void Process(List<GestureTouch> touches, Vector2 start)
        {
            if (State != GestureRecognizerState.Possible || touches.Count != 1) return;
            DistanceX = touches[0].X - start.x;
            DistanceY = touches[0].Y - start.y;
            float inches = Mathf.Sqrt(DistanceX * DistanceX + DistanceY * DistanceY) / Screen.dpi;
            if (inches >= MinimumDistanceUnits) Raise(GestureRecognizerState.Began, touches);
        }
    }

    /// <summary>Reads the touches every frame and hands them to the added gestures.</summary>
    public class FingersScript : MonoBehaviour
    {
        static FingersScript instance;
        readonly List<GestureRecognizer> gestures = new List<GestureRecognizer>();
        Vector2 start;
        bool touching;

        public static FingersScript Instance
        {
            get
            {
                if (!instance)
                {
                    GameObject go = new GameObject("FingersScript");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<FingersScript>();
                }
                return instance;
            }
        }

        public bool AddGesture(GestureRecognizer gesture)
        {
            if (gestures.Contains(gesture)) return false;
            gestures.Add(gesture);
            return true;
        }

        void Update()
        {
            List<GestureTouch> touches = new List<GestureTouch>();
            foreach (Touch t in Input.touches) touches.Add(new GestureTouch(t.fingerId, t.position.x, t.position.y));
            if (touches.Count == 0)
            {
                touching = false;
                foreach (GestureRecognizer g in gestures) g.Reset();
                return;
            }
            if (!touching)
            {
                touching = true;
                start = new Vector2(touches[0].X, touches[0].Y);
            }
            foreach (GestureRecognizer g in gestures.ToArray()) g.Process(touches, start);
        }
    }
}

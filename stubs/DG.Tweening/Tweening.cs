// Stand-in for the tween add-on (DG.Tweening): the DO... extensions src/ calls, SetEase and
// SetLoops. As in the add-on, a tween reads its start value when it first runs (the frame after it
// is made), runs over scaled time, advanced every frame by a hidden object the add-on makes for
// itself, and restarts from that start value on each loop; a duration of 0 applies at once.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, InCubic, OutCubic }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal int loops = 1, loopsDone;
        internal Ease ease = Ease.OutQuad;
        /// <summary>Reads the start values and returns what sets the value at a time 0..1.</summary>
        internal Func<Tween, Action<float>> startup;
        internal bool done;
        Action<float> apply;

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                default: return 1 - (1 - t) * (1 - t) * (1 - t);
            }
        }

        void Apply(float t) { apply(Eased(t)); }

        internal void Advance(float dt)
        {
            // A tween whose target was destroyed is dropped, as the add-on's safe mode does.
            if (!target) { done = true; return; }
            if (apply == null) apply = startup(this);
            elapsed += dt;
            while (elapsed >= duration)
            {
                Apply(1f);
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops) { done = true; return; }
                elapsed -= duration;
            }
            Apply(elapsed / duration);
        }
    }

    public class Tweener : Tween { }

    /// <summary>The hidden object that advances every tween once a frame.</summary>
    public class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Func<Tween, Action<float>> startup,
            Ease ease = Ease.OutQuad)
        {
            Tweener tween = new Tweener { target = target, duration = duration, startup = startup, ease = ease };
            if (duration <= 0)
            {
                startup(tween)(1f);
                tween.done = true;
                return tween;
            }
            if (!instance)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray()) tween.Advance(Time.deltaTime);
            tweens.RemoveAll(t => t.done);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        /// <summary>Runs the tween this many times (-1: for ever), each time from its start value.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 to, float duration)
        {
            return TweenRunner.Add(t, duration, _ => { Vector3 from = t.position; return k => t.position = from + (to - from) * k; });
        }

        public static Tweener DOMoveX(this Transform t, float to, float duration)
        {
            return TweenRunner.Add(t, duration, _ =>
            {
                float from = t.position.x;
                return k => t.position = new Vector3(from + (to - from) * k, t.position.y, t.position.z);
            });
        }

        public static Tweener DOLocalMoveX(this Transform t, float to, float duration)
        {
            return TweenRunner.Add(t, duration, _ =>
            {
                float from = t.localPosition.x;
                return k => t.localPosition = new Vector3(from + (to - from) * k, t.localPosition.y, t.localPosition.z);
            });
        }

        public static Tweener DOLocalMoveY(this Transform t, float to, float duration)
        {
            return TweenRunner.Add(t, duration, _ =>
            {
                float from = t.localPosition.y;
                return k => t.localPosition = new Vector3(t.localPosition.x, from + (to - from) * k, t.localPosition.z);
            });
        }

        /// <summary>Moves by the given amount, adding to whatever else moves the object; a loop
        /// restart takes the amount back off.</summary>
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float duration)
        {
            return TweenRunner.Add(t, duration, _ =>
            {
                float applied = 0f;
                return k =>
                {
                    t.position += by * (k - applied);
                    applied = k;
                };
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 to, float duration)
        {
            return TweenRunner.Add(t, duration, _ => { Vector3 from = t.localScale; return k => t.localScale = from + (to - from) * k; });
        }

        /// <summary>Pushes the scale out by punch and lets it swing back and forth, vibrato half-swings
        /// that die away to the start scale (a swing past the start is scaled by elasticity).</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return TweenRunner.Add(t, duration, _ =>
            {
                Vector3 from = t.localScale;
                return k =>
                {
                    float swing = Mathf.Sin(k * Mathf.Max(1, vibrato) * (float)Math.PI) * (1f - k);
                    t.localScale = from + punch * (swing < 0 ? swing * elasticity : swing);
                };
            });
        }

        /// <summary>Fades the alpha only, keeping the image's current colour.</summary>
        public static Tweener DOFade(this Image image, float to, float duration)
        {
            return TweenRunner.Add(image, duration, _ =>
            {
                float from = image.color.a;
                return k => { Color c = image.color; c.a = from + (to - from) * k; image.color = c; };
            });
        }

        public static Tweener DOColor(this SpriteRenderer renderer, Color to, float duration)
        {
            return TweenRunner.Add(renderer, duration, _ => { Color from = renderer.color; return k => renderer.color = Color.Lerp(from, to, k); });
        }

        /// <summary>Runs the colour through the gradient's colour keys in their order, evenly spaced
        /// over the duration (the keys' times are not used; alpha keys neither).</summary>
        public static Tweener DOGradientColor(this SpriteRenderer renderer, Gradient gradient, float duration)
        {
            GradientColorKey[] keys = gradient.colorKeys;
            return TweenRunner.Add(renderer, duration, _ => k =>
            {
                float at = k * (keys.Length - 1);
                int i = Mathf.Min((int)at, keys.Length - 2);
                renderer.color = keys.Length == 1 ? keys[0].color : Color.Lerp(keys[i].color, keys[i + 1].color, at - i);
            }, Ease.Linear);
        }
    }
}

// Stand-in for the tween add-on (DG.Tweening): the DO... extensions src/ calls, SetEase and
// SetLoops. Tweens run over scaled time, advanced every frame by a hidden object the add-on makes
// for itself; a duration of 0 applies at once.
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
        internal Action<float> apply;
        internal bool done;

        internal static float Evaluate(Ease ease, float t)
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

        internal void Advance(float dt)
        {
            if (!target) { done = true; return; }
            elapsed += dt;
            while (elapsed >= duration)
            {
                apply(1f);
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops) { done = true; return; }
                elapsed = duration <= 0 ? 0 : elapsed - duration;
                apply(0f);
                if (duration <= 0) return;
            }
            apply(Evaluate(ease, elapsed / duration));
        }
    }

    public class Tweener : Tween { }

    /// <summary>The hidden object that advances every tween once a frame.</summary>
    public class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        static List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            Tweener tween = new Tweener { target = target, duration = duration, apply = apply };
            if (duration <= 0) { apply(1f); return tween; }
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

        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
        {
            Vector3 from = get();
            return TweenRunner.Add(t, duration, k => set(from + (to - from) * k));
        }

        public static Tweener DOMove(this Transform t, Vector3 to, float duration)
        {
            return Vector(t, () => t.position, v => t.position = v, to, duration);
        }

        public static Tweener DOMoveX(this Transform t, float to, float duration)
        {
            float from = t.position.x;
            return TweenRunner.Add(t, duration, k => t.position = new Vector3(from + (to - from) * k, t.position.y, t.position.z));
        }

        public static Tweener DOLocalMoveX(this Transform t, float to, float duration)
        {
            float from = t.localPosition.x;
            return TweenRunner.Add(t, duration, k => t.localPosition = new Vector3(from + (to - from) * k, t.localPosition.y, t.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform t, float to, float duration)
        {
            float from = t.localPosition.y;
            return TweenRunner.Add(t, duration, k => t.localPosition = new Vector3(t.localPosition.x, from + (to - from) * k, t.localPosition.z));
        }

        /// <summary>Moves by the given amount, adding to whatever else moves the object.</summary>
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float duration)
        {
            float applied = 0f;
            return TweenRunner.Add(t, duration, k =>
            {
                t.position += by * (k - applied);
                applied = k;
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 to, float duration)
        {
            return Vector(t, () => t.localScale, v => t.localScale = v, to, duration);
        }

        /// <summary>Punches the scale by punch, shaking back to the start vibrato times.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = t.localScale;
            return TweenRunner.Add(t, duration, k =>
                t.localScale = from + punch * (Mathf.Sin(k * Mathf.PI * (vibrato + 0.5f) * 2f) * (1f - k)));
        }

        public static Tweener DOFade(this Image image, float to, float duration)
        {
            float from = image.color.a;
            return TweenRunner.Add(image, duration, k => { Color c = image.color; c.a = from + (to - from) * k; image.color = c; });
        }

        public static Tweener DOColor(this SpriteRenderer renderer, Color to, float duration)
        {
            Color from = renderer.color;
            return TweenRunner.Add(renderer, duration, k => renderer.color = Color.Lerp(from, to, k));
        }

        public static Tweener DOGradientColor(this SpriteRenderer renderer, Gradient gradient, float duration)
        {
            return TweenRunner.Add(renderer, duration, k => renderer.color = gradient.Evaluate(k));
        }
    }
}

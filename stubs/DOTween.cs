// Stand-in for the DOTween add-on (DG.Tweening): sequences and the shortcuts that the game calls,
// advanced once a frame by the engine. A tween takes its start value when it starts, which is on the
// frame it was made or when its sequence reaches it, and every ease runs linear here.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutBounce
    }

    public abstract class Tween
    {
        internal bool m_Unscaled;
        internal int m_Loops = 1;
        int m_LoopsDone;
        bool m_Begun;
        bool m_Over;
        float m_Elapsed;

        internal abstract float Duration { get; }

        internal abstract bool TargetDestroyed { get; }

        /// <summary>
        /// Sets what the tween drives to where it is at this time of one loop.
        /// </summary>
        internal abstract void Goto(float time);

        internal virtual void Rewind()
        {
        }

        public bool IsPlaying() => !m_Over;

        public void Kill()
        {
            m_Over = true;
            DOTween.s_Tweens.Remove(this);
        }

        /// <summary>
        /// Starts on its first call; later calls move it on by the time given, looping as set.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (TargetDestroyed)
            {
                Kill();
                return;
            }
            m_Elapsed += m_Begun ? deltaTime : 0;
            m_Begun = true;
            float duration = Duration;
            while (duration > 0 && m_Elapsed >= duration && (m_Loops < 0 || m_LoopsDone + 1 < m_Loops))
            {
                Goto(duration);
                Rewind();
                m_Elapsed -= duration;
                m_LoopsDone++;
            }
            Goto(Math.Min(m_Elapsed, duration));
            if (m_Elapsed >= duration && m_Loops >= 0)
            {
                Kill();
            }
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object m_Target;
        readonly float m_Duration;
        readonly Action m_Capture;
        readonly Action<float> m_Apply;
        bool m_Captured;

        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> apply)
        {
            m_Target = target;
            m_Duration = duration;
            m_Capture = capture;
            m_Apply = apply;
            DOTween.s_Tweens.Add(this);
        }

        internal override float Duration => m_Duration;

        internal override bool TargetDestroyed => m_Target == null;

        internal override void Goto(float time)
        {
            if (!m_Captured)
            {
                m_Captured = true;
                m_Capture();
            }
            m_Apply(m_Duration <= 0 ? 1 : Mathf.Clamp01(time / m_Duration));
        }
    }

    public class Sequence : Tween
    {
        class Step
        {
            internal float m_Start;
            internal Tween m_Tween;
            internal TweenCallback m_Callback;
            internal bool m_Done;
        }

        readonly List<Step> m_Steps = new List<Step>();
        float m_Duration;
        float m_LastStart;

        internal Sequence()
        {
            DOTween.s_Tweens.Add(this);
        }

        internal override float Duration => m_Duration;

        internal override bool TargetDestroyed => m_Steps.Any(s => s.m_Tween != null && s.m_Tween.TargetDestroyed);

        public Sequence Append(Tween tween) => Insert(m_Duration, tween);

        /// <summary>
        /// Runs beside the step appended before it.
        /// </summary>
        public Sequence Join(Tween tween) => Insert(m_LastStart, tween);

        public Sequence AppendInterval(float interval)
        {
            m_Duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_Steps.Add(new Step { m_Start = m_Duration, m_Callback = callback });
            return this;
        }

        Sequence Insert(float start, Tween tween)
        {
            DOTween.s_Tweens.Remove(tween);
            m_Steps.Add(new Step { m_Start = start, m_Tween = tween });
            m_LastStart = start;
            m_Duration = Math.Max(m_Duration, start + tween.Duration);
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (Step step in m_Steps.ToList())
            {
                if (step.m_Done || time < step.m_Start)
                {
                    continue;
                }
                if (step.m_Callback != null)
                {
                    step.m_Done = true;
                    Engine.Guard(() => step.m_Callback());
                    continue;
                }
                step.m_Tween.Goto(time - step.m_Start);
                step.m_Done = time >= step.m_Start + step.m_Tween.Duration;
            }
        }

        internal override void Rewind()
        {
            m_Steps.ForEach(s => s.m_Done = false);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        internal static void Advance(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in s_Tweens.ToList())
            {
                if (tween.IsPlaying())
                {
                    Engine.Guard(() => tween.Advance(tween.m_Unscaled ? unscaledDeltaTime : deltaTime));
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween => tween;

        /// <summary>
        /// True runs the tween on unscaled time, so that it goes on while the game is paused.
        /// </summary>
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.m_Unscaled = isIndependentUpdate;
            return tween;
        }

        /// <summary>
        /// -1 loops for ever.
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.m_Loops = loops;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            return new Tweener(target, duration, () => start = getter(), p => setter(lerp(start, endValue, p)));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            To(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration, Vector3.Lerp);

        public static Tweener DOScale(this TextMeshProUGUI target, float endValue, float duration) => target.transform.DOScale(endValue, duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.position, v => target.position = v, endValue, duration, Vector3.Lerp);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(target, () => target.alpha, v => target.alpha = v, endValue, duration, Mathf.Lerp);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            To(target, () => target.volume, v => target.volume = v, endValue, duration, Mathf.Lerp);

        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            To(target, () => target.color, v => target.color = v, endValue, duration, Color.Lerp);

        /// <summary>
        /// Moves the local position by random offsets of up to strength, fading out when asked, and
        /// puts it back where it was at the end.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, (start, end, p) =>
            {
                Vector3 offset = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
                return p >= 1 ? start : start + offset.normalized * strength * (fadeOut ? 1 - p : 1);
            });
        }

        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            target.transform.DOShakePosition(duration, strength, vibrato, randomness, false, fadeOut);
    }
}

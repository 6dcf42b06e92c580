// Stand-in for DOTween (DG.Tweening): tweens that advance on the stand-in's frames, with the
// shortcuts and settings that the game calls. It is not DOTween.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, Linear, OutBack }

    public enum LoopType { Restart, Yoyo, Incremental }

    public delegate void TweenCallback();

    public class Tween
    {
        internal static List<Tween> all = new List<Tween>();
        internal object target;
        internal bool paused;
        private bool killed;
        private Func<float[]> getter;
        private Action<float[]> setter;
        private float[] start, end, change;
        private float duration, delay, elapsed;
        private int loops = 1, loop;
        private LoopType loopType;
        private Ease ease;
        private bool begun;
        private bool angles;
        internal Func<float, float> curve;
        private TweenCallback onUpdate, onComplete;

        internal Tween(object target, Func<float[]> getter, Action<float[]> setter, float[] end, float duration, bool angles = false)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.angles = angles;
            all.Add(this);
        }

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
        public Tween OnUpdate(TweenCallback action) { onUpdate = action; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>
        /// Plays from the given value to the present one: the target jumps to the given value now.
        /// </summary>
        public Tween From()
        {
            start = end;
            end = getter();
            begun = true;
            setter(start);
            return this;
        }

        /// <summary>
        /// The end is the start plus the value given (punch tweens).
        /// </summary>
        internal Tween Relative()
        {
            change = end;
            return this;
        }

        internal void Kill()
        {
            killed = true;
        }

        private float Eased(float t)
        {
            if (curve != null) return curve(t);
            if (ease == Ease.Linear) return t;
            if (ease == Ease.OutBack)
            {
                t -= 1;
                return t * t * (2.70158f * t + 1.70158f) + 1;
            }
            return -t * (t - 2);
        }

        private void Begin()
        {
            begun = true;
            start = getter();
            if (change != null)
            {
                end = (float[])start.Clone();
                for (int i = 0; i < end.Length; i++) end[i] += change[i];
            }
            if (angles)
            {
                for (int i = 0; i < end.Length; i++) end[i] = start[i] + Mathf.DeltaAngle(start[i], end[i]);
            }
        }

        private void Step(float dt)
        {
            if (killed || paused) return;
            if (delay > 0)
            {
                delay -= dt;
                return;
            }
            if (!begun) Begin();
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1);
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            float e = Eased(t);
            float[] value = new float[end.Length];
            for (int i = 0; i < value.Length; i++) value[i] = start[i] + (end[i] - start[i]) * e;
            setter(value);
            if (onUpdate != null) onUpdate();
            if (elapsed < duration) return;
            elapsed -= duration;
            loop++;
            if (loops >= 0 && loop >= Math.Max(loops, 1))
            {
                killed = true;
                if (onComplete != null) onComplete();
            }
            else if (loopType == LoopType.Incremental)
            {
                for (int i = 0; i < end.Length; i++)
                {
                    float d = end[i] - start[i];
                    start[i] = end[i];
                    end[i] += d;
                }
            }
        }

        /// <summary>
        /// Advances every tween by one frame; the player calls it.
        /// </summary>
        internal static void UpdateAll(float dt)
        {
            foreach (Tween tween in all.ToArray())
            {
                try
                {
                    tween.Step(dt);
                }
                catch (Exception e)
                {
                    tween.killed = true;
                    Player.Report(e);
                }
            }
            all.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions
    {
        private static float[] V(Vector3 v) { return new float[] { v.x, v.y, v.z }; }
        private static Vector3 V(float[] f) { return new Vector3(f[0], f[1], f[2]); }

        public static Tween DORotate(this Transform t, Vector3 endValue, float duration)
        {
            // This stub turns the local angles, while DOTween's DORotate turns the world rotation;
            // the two agree only under unrotated parents.
            return t.DOLocalRotate(endValue, duration);
        }

        public static Tween DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return new Tween(t, () => V(t.localEulerAngles), v => t.localEulerAngles = V(v), V(endValue), duration, true);
        }

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return new Tween(t, () => V(t.localScale), v => t.localScale = V(v), V(endValue), duration);
        }

        public static Tween DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(Vector3.one * endValue, duration);
        }

        public static Tween DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return new Tween(t, () => V(t.position), v => t.position = V(v), V(endValue), duration);
        }

        /// <summary>
        /// Shakes the rotation by punch, vibrato times, and settles back where it began.
        /// </summary>
        public static Tween DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Tween tween = new Tween(t, () => V(t.localEulerAngles), v => t.localEulerAngles = V(v), V(punch), duration).Relative();
            // Elasticity is ignored in this stub, while DOTween uses it to set how far the shake
            // swings back past the start.
            tween.curve = x => (float)(Math.Sin(x * Math.PI * vibrato) * (1 - x));
            return tween;
        }

        public static Tween DOFade(this Graphic g, float endValue, float duration)
        {
            return new Tween(g, () => new float[] { g.color.a }, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v[0]), new float[] { endValue }, duration);
        }

        public static Tween DOColor(this Graphic g, Color endValue, float duration)
        {
            return new Tween(g, () => new float[] { g.color.r, g.color.g, g.color.b, g.color.a }, v => g.color = new Color(v[0], v[1], v[2], v[3]),
                new float[] { endValue.r, endValue.g, endValue.b, endValue.a }, duration);
        }

        public static Tween DOFillAmount(this Image image, float endValue, float duration)
        {
            return new Tween(image, () => new float[] { image.fillAmount }, v => image.fillAmount = v[0], new float[] { endValue }, duration);
        }

        public static Tween DOHorizontalNormalizedPos(this ScrollRect scroll, float endValue, float duration)
        {
            return new Tween(scroll, () => new float[] { scroll.horizontalNormalizedPosition }, v => scroll.horizontalNormalizedPosition = v[0], new float[] { endValue }, duration);
        }

        /// <summary>
        /// Stops the target's tweens where they are, without completing them.
        /// </summary>
        public static int DOKill(this Component target)
        {
            // There is no complete argument here; DOTween's DOKill(true) first jumps the tweens to
            // their end.
            List<Tween> tweens = Tween.all.FindAll(t => t.target == target);
            tweens.ForEach(t => t.Kill());
            return tweens.Count;
        }

        public static int DOPause(this Component target)
        {
            List<Tween> tweens = Tween.all.FindAll(t => t.target == target);
            tweens.ForEach(t => t.paused = true);
            return tweens.Count;
        }
    }
}

// Stand-in for the Android host's property animations (Android.Animation): an animator that is started jumps to its end value and ends.
using System;
using Android.Runtime;

namespace Android.Animation
{
    public interface ITimeInterpolator : IJavaObject { float GetInterpolation(float input); }

    public abstract class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener : IJavaObject
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }
        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;
        public event EventHandler AnimationCancel;
        IAnimatorListener listener;
        /// <summary>
        /// Replaces any earlier listener; Android's AddListener keeps every listener added.
        /// </summary>
        public void AddListener(IAnimatorListener l) => listener = l;
        public virtual long Duration { get; protected set; } = 300;
        public virtual void Start()
        {
            listener?.OnAnimationStart(this);
            AnimationStart?.Invoke(this, EventArgs.Empty);
            Run();
            listener?.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Fires cancel callbacks even when nothing is running, and never end ones, unlike
        /// Android's ValueAnimator.
        /// </summary>
        public virtual void Cancel() { listener?.OnAnimationCancel(this); AnimationCancel?.Invoke(this, EventArgs.Empty); }
        protected virtual void Run() { }
    }

    public class ValueAnimator : Animator
    {
        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
            public ValueAnimator Animation { get; }
        }

        object[] values = new object[0];
        public event EventHandler<AnimatorUpdateEventArgs> Update;
        public Java.Lang.Object AnimatedValue { get; private set; }
        public float AnimatedFraction { get; private set; }

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { values = Array.ConvertAll(values, v => (object)v) };
        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { values = Array.ConvertAll(values, v => (object)v) };
        public ValueAnimator SetDuration(long duration) { Duration = duration; return this; }
        /// <summary>
        /// Ignores the interpolator; Android applies it to each frame's fraction.
        /// </summary>
        public void SetInterpolator(ITimeInterpolator interpolator) { }
        protected override void Run()
        {
            if (values.Length > 0) AnimatedValue = values[^1] is int i ? (Java.Lang.Object)i : (float)values[^1];
            AnimatedFraction = 1f;
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }
    }
}

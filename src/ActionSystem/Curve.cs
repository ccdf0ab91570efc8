/*
 * Maps each Ease value to an easing function and wraps such functions in curve objects whose
 * Sample delegate takes the current time, start value, end value and duration and returns an
 * interpolated T. SampleCurve gets its delegate either directly or through GetEaseFromEnum.
 * CustomCurve replaces that delegate with a sampler that reads a Unity AnimationCurve.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;


namespace ActionSystem
{
    [Serializable]
    public class Curve
    {
        //All types
        public Curve() { }

        /// <summary>
        /// Returns the static ActionMath&lt;T&gt; method for the ease without calling it. Callers
        /// such as SampleCurve store the delegate and call it later with time, start, end and
        /// duration.
        /// </summary>
        public static Func<double, T, T, double, T> GetEaseFromEnum<T>(Ease ease)
        {
            switch (ease)
            {
                case Ease.CircIn:  return ActionMath<T>.CircIn;
                case Ease.CircInOut:  return ActionMath<T>.CircInOut;
                case Ease.CircOut:  return ActionMath<T>.CircOut;

                case Ease.CubicIn:  return ActionMath<T>.CubicIn;
                case Ease.CubicInOut:  return ActionMath<T>.CubicInOut;
                case Ease.CubicOut:  return ActionMath<T>.CubicOut;

                case Ease.ExpoIn:  return ActionMath<T>.ExpoIn;
                case Ease.ExpoInOut:  return ActionMath<T>.ExpoInOut;
                case Ease.ExpoOut:  return ActionMath<T>.ExpoOut;

                case Ease.Linear:  return ActionMath<T>.Linear;

                case Ease.QntIn:  return ActionMath<T>.QuinticIn;
                case Ease.QntInOut:  return ActionMath<T>.QuinticInOut;
                case Ease.QntOut:  return ActionMath<T>.QuinticOut;

                case Ease.QuadIn:  return ActionMath<T>.QuadIn;
                case Ease.QuadInOut:  return ActionMath<T>.QuadInOut;
                case Ease.QuadOut:  return ActionMath<T>.QuadOut;

                case Ease.QuarticIn:  return ActionMath<T>.QuarticIn;
                case Ease.QuarticInOut:  return ActionMath<T>.QuarticInOut;
                case Ease.QuarticOut:  return ActionMath<T>.QuarticOut;

                case Ease.SinIn:  return ActionMath<T>.SinIn;
                case Ease.SinInOut:  return ActionMath<T>.SinInOut;
                case Ease.SinOut:  return ActionMath<T>.SinOut;

                // Any Ease value not matched above, including integers cast to Ease, logs a
                // message and falls back to Linear instead of throwing.
                default:
                    UnityEngine.Debug.Log("This ease is not yet implemented. Using Linear as default.");
                    return ActionMath<T>.Linear;
            }
        }
    }

    [Serializable]
    public class SampleCurve<T> : Curve
    {
        /// <summary>
        /// Public and writable, so a subclass or caller can swap the sampler after construction;
        /// CustomCurve relies on this.
        /// </summary>
        public Func<double, T, T, double, T> Sample;
        public SampleCurve(Func<double, T, T, double, T> function)
        {
            this.Sample = function;
        }

        /// <summary>
        /// Defaults to Linear, so new SampleCurve&lt;T&gt;() always has a usable sampler.
        /// </summary>
        public SampleCurve(Ease ease = Ease.Linear)
        {
            this.Sample = Curve.GetEaseFromEnum<T>(ease);
        }
    }

    [Serializable]
    public class CustomCurve<T> : SampleCurve<T>
    {
        public AnimationCurve Curve { get; private set; }

        /// <summary>
        /// The base call first sets Sample to Linear, which is then overwritten with UpdateCurve.
        /// </summary>
        public CustomCurve(AnimationCurve animationCurve)
            : base(Ease.Linear)
        {
            this.Curve = animationCurve;
            this.Sample = UpdateCurve;
        }

        private T UpdateCurve(double currentTime, T startValue, T endValue, double duration)
        {
            // Time is normalised to currentTime / duration before the AnimationCurve is read, and
            // the curve's output becomes the time argument of Linear with a duration of 1. For
            // example, time 0.5 of 2 reads the curve at 0.25. A duration of 0 gives an infinite or
            // NaN sample time.
            return ActionMath<T>.Linear(Curve.Evaluate((float)(currentTime / duration)), startValue, endValue, 1);
        }
    }
}

/*
 * Provides easing functions that all share one shape. Each normalises the elapsed time to a
 * fraction of the duration, passes it through a curve running from 0 to 1, and moves that far from
 * start toward end. Every public method only picks a curve for the private Ease. The InOut forms
 * build their curve from the In curve through InOut.
 */
using System;

namespace ActionSystem
{
    /// <summary>
    /// Easing functions taking (currentTime, start, end, duration) and giving the value between
    /// start and end. T needs + and - between values and * by a float (float, double, vectors,
    /// colours); the arithmetic is resolved at run time as callers fix no T.
    /// </summary>
    public static class ActionMath<T>
    {
        private static T Ease(double currentTime, T start, T end, double duration, Func<double, double> curve)
        {
            dynamic s = start;
            dynamic e = end;
            // p = currentTime / duration is not clamped, so Linear(0.5, 0f, 10f, 2) gives p 0.25
            // and returns 2.5. The curve value is cast to float so that types which multiply only
            // by float, such as vectors, work; a T lacking these operators fails at run time.
            return (T)(s + (e - s) * (float)curve(currentTime / duration));
        }

        private static double InOut(double p, Func<double, double> curveIn)
        {
            // The first half runs the In curve at double speed and halves the result; the second
            // half mirrors it. QuadInOut therefore gives 0.125 at p 0.25 and 0.875 at p 0.75.
            return p < 0.5 ? curveIn(p * 2) / 2 : 1 - curveIn((1 - p) * 2) / 2;
        }

        public static T Linear(double t, T s, T e, double d) { return Ease(t, s, e, d, p => p); }

        public static T QuadIn(double t, T s, T e, double d) { return Ease(t, s, e, d, p => p * p); }
        /// <summary>
        /// Each Out curve is its In curve reflected: 1 - (1 - p)^n.
        /// </summary>
        public static T QuadOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => 1 - Math.Pow(1 - p, 2)); }
        public static T QuadInOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => InOut(p, q => q * q)); }

        public static T CubicIn(double t, T s, T e, double d) { return Ease(t, s, e, d, p => Math.Pow(p, 3)); }
        public static T CubicOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => 1 - Math.Pow(1 - p, 3)); }
        public static T CubicInOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => InOut(p, q => Math.Pow(q, 3))); }

        public static T QuarticIn(double t, T s, T e, double d) { return Ease(t, s, e, d, p => Math.Pow(p, 4)); }
        public static T QuarticOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => 1 - Math.Pow(1 - p, 4)); }
        public static T QuarticInOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => InOut(p, q => Math.Pow(q, 4))); }

        public static T QuinticIn(double t, T s, T e, double d) { return Ease(t, s, e, d, p => Math.Pow(p, 5)); }
        public static T QuinticOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => 1 - Math.Pow(1 - p, 5)); }
        public static T QuinticInOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => InOut(p, q => Math.Pow(q, 5))); }

        public static T SinIn(double t, T s, T e, double d) { return Ease(t, s, e, d, p => 1 - Math.Cos(p * Math.PI / 2)); }
        public static T SinOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => Math.Sin(p * Math.PI / 2)); }
        public static T SinInOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => (1 - Math.Cos(p * Math.PI)) / 2); }

        /// <summary>
        /// Math.Pow(2, -10) is about 0.001, so p 0 is pinned to 0 to make the curve start exactly
        /// at start; ExpoOut pins p 1 to 1 the same way.
        /// </summary>
        public static T ExpoIn(double t, T s, T e, double d) { return Ease(t, s, e, d, p => p <= 0 ? 0 : Math.Pow(2, 10 * p - 10)); }
        public static T ExpoOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => p >= 1 ? 1 : 1 - Math.Pow(2, -10 * p)); }
        public static T ExpoInOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => InOut(p, q => q <= 0 ? 0 : Math.Pow(2, 10 * q - 10))); }

        public static T CircIn(double t, T s, T e, double d) { return Ease(t, s, e, d, p => 1 - Math.Sqrt(1 - p * p)); }
        public static T CircOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => Math.Sqrt(1 - (1 - p) * (1 - p))); }
        public static T CircInOut(double t, T s, T e, double d) { return Ease(t, s, e, d, p => InOut(p, q => 1 - Math.Sqrt(1 - q * q))); }
    }
}

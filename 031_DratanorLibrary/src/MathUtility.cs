/*
 * Static numeric helpers: angle conversion factors, inverse hyperbolic tangent, clamping, sign,
 * interpolation, min/max pairs and wrapping. The double and int overloads follow the same logic.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.Library
{
    public static class MathUtility
    {
        /// <summary>
        /// π/180 and 180/π: multiply degrees by DegToRad to get radians.
        /// </summary>
        public const double DegToRad = 0.017453292519943295;
        public const double RadToDeg = 57.29577951308232;

        public static double ATanh(double x)
        {
            // Computes (ln(1+x) − ln(1−x))/2; x = 0.5 gives (0.4055 + 0.6931)/2 ≈ 0.5493, x = ±1
            // gives ±infinity and |x| > 1 gives NaN.
            var logOnePlusX = Math.Log(1 + x);
            var logOneMinusX = Math.Log(1 - x);

            return (logOnePlusX - logOneMinusX) / 2;
        }

        public static double Clamp(double value, double min, double max)
        {
            if (value < min)
                return min;

            return value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
                return min;

            return value > max ? max : value;
        }

        public static int DirSign(double a)
        {
            // Zero gives 1, and so does NaN, since its comparison is false.
            return a < 0 ? -1 : 1;
        }

        public static int DirSign(float a)
        {
            return a < 0 ? -1 : 1;
        }

        public static double Lerp(double a, double b, double f)
        {
            // f is not clamped, so it extrapolates: a = 0, b = 10, f = 2 gives 20.
            return a * (1.0 - f) + b * f;
        }

        public static (double min, double max) MinMax(double a, double b)
        {
            return a < b ? (a, b) : (b, a);
        }

        public static (double min, double max) MinMax(params IEnumerable<double> values)
        {
            using (var e = values.GetEnumerator())
            {
                // An empty sequence gives (0, 0), which cannot be told apart from a sequence of
                // zeros.
                if (!e.MoveNext())
                    return (0, 0);

                double min = e.Current;
                double max = e.Current;

                while (e.MoveNext())
                {
                    double current = e.Current;
                    // The else-if is enough because the first element already seeded both bounds.
                    if (current < min)
                        min = current;
                    else if (current > max)
                        max = current;
                }

                return (min, max);
            }
        }

        public static (int min, int max) MinMax(int a, int b)
        {
            return a < b ? (a, b) : (b, a);
        }

        public static (int min, int max) MinMax(params IEnumerable<int> values)
        {
            using (var e = values.GetEnumerator())
            {
                if (!e.MoveNext())
                    return (0, 0);

                int min = e.Current;
                int max = e.Current;

                while (e.MoveNext())
                {
                    int current = e.Current;
                    if (current < min)
                        min = current;
                    else if (current > max)
                        max = current;
                }

                return (min, max);
            }
        }

        public static double Repeat(double value, double length)
        {
            // Wraps into [0, length]: 7.5 with 3 gives 7.5 − 2·3 = 1.5, and -1 gives -1 + 3 = 2.
            // Clamp catches rounding that lands just outside.
            return Clamp(value - Math.Floor(value / length) * length, 0.0, length);
        }
    }
}

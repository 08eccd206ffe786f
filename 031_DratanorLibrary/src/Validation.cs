/*
 * Guard extensions that check a double, or the double parts of geometry values, against allowed
 * categories. They return the value unchanged so calls can be chained inline, and any disallowed
 * value throws ArgumentOutOfRangeException naming the argument. The geometry overloads require
 * every component to be Real, which excludes NaN and infinities.
 */
using System;
using System.Runtime.CompilerServices;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Library
{
    public static class Validation
    {
        /// <summary>
        /// Each flag permits one category. Real and Finite are the same set, and none of the
        /// composites admits NaN or an infinity.
        /// </summary>
        [Flags]
        public enum DoubleValidation
        {
            Negative = 1,
            Positive = 2,
            Zero = 4,
            NaN = 8,
            PositiveInfinity = 16,
            NegativeInfinity = 32,
            Real = Negative | Positive | Zero,
            Finite = Real,
            NotNegative = Positive | Zero,
            NonZero = Negative | Positive,
            Infinity = NegativeInfinity | PositiveInfinity,
            AssertPositive = Positive
        }

        /// <summary>
        /// Infinities are judged only by the two infinity flags and skip the sign checks, so Real
        /// rejects both. Example: -5 with NotNegative lacks the Negative flag and throws "must not
        /// be negative".
        /// </summary>
        public static double ValidateArgument(this double value, string name, DoubleValidation validation)
        {
            if (double.IsInfinity(value))
            {
                if (!validation.HasFlag(DoubleValidation.PositiveInfinity) && double.IsPositiveInfinity(value))
                    throw new ArgumentOutOfRangeException(name, name + " must not be PositiveInfinity");

                if (!validation.HasFlag(DoubleValidation.NegativeInfinity) && double.IsNegativeInfinity(value))
                    throw new ArgumentOutOfRangeException(name, name + " must not be NegativeInfinity");
            }
            else
            {
                // A value that IsCloseTo treats as zero needs the Zero flag and comes back as
                // exactly 0.
                if (value.IsCloseTo(0.0))
                {
                    if (!validation.HasFlag(DoubleValidation.Zero))
                        throw new ArgumentOutOfRangeException(name, name + " must not be zero");

                    return 0;
                }

                // Both comparisons are false for NaN, so a NaN that reaches here passes the sign
                // checks and is caught only by the final test.
                if (!validation.HasFlag(DoubleValidation.Negative) && value < 0)
                    throw new ArgumentOutOfRangeException(name, name + " must not be negative");

                if (!validation.HasFlag(DoubleValidation.Positive) && value > 0)
                    throw new ArgumentOutOfRangeException(name, name + " must not be positive");
            }

            if (!validation.HasFlag(DoubleValidation.NaN) && double.IsNaN(value))
                throw new ArgumentOutOfRangeException(name, name + " must not be NaN");

            return value;
        }

        /// <summary>
        /// The value must be a number no smaller than min.
        /// </summary>
        public static double ValidateArgument(this double value, string name, double min)
        {
            // NaN is tested explicitly because NaN < min is false; +∞ passes any finite min and -∞
            // fails. Example: 2.5 with min 3 throws "x must not be less than 3".
            if (double.IsNaN(value) || value < min)
                throw new ArgumentOutOfRangeException(name, name + " must not be less than " + min);

            return value;
        }

        public static double? ValidateArgument(this double? value, string name, DoubleValidation validation)
        {
            // A null value skips validation and stays null.
            if (value.HasValue)
                return ValidateArgument(value.Value, name, validation);

            return null;
        }

        /// <summary>
        /// When name is omitted, the compiler supplies the caller's argument expression, which is
        /// used in both component messages.
        /// </summary>
        public static Point ValidateArgument(this Point value, [CallerArgumentExpression(nameof(value))] string name = null)
        {
            ValidateArgument(value.X, name, DoubleValidation.Real);
            ValidateArgument(value.Y, name, DoubleValidation.Real);

            return value;
        }

        public static Rectangle ValidateArgument(this Rectangle value)
        {
            // Messages name the component rather than the argument, and Real still allows a
            // negative or zero width and height.
            ValidateArgument(value.X, "X", DoubleValidation.Real);
            ValidateArgument(value.Y, "Y", DoubleValidation.Real);
            ValidateArgument(value.Width, "Width", DoubleValidation.Real);
            ValidateArgument(value.Height, "Height", DoubleValidation.Real);

            return value;
        }

        public static Size ValidateArgument(this Size value, string name)
        {
            ValidateArgument(value.Width, name, DoubleValidation.Real);
            ValidateArgument(value.Height, name, DoubleValidation.Real);

            return value;
        }

        public static Vector ValidateArgument(this Vector value, string name)
        {
            ValidateArgument(value.X, name, DoubleValidation.Real);
            ValidateArgument(value.Y, name, DoubleValidation.Real);

            return value;
        }
    }
}

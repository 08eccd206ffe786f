using System;

namespace Dratanor.Oak.Core.PlotRendering
{
    using Dratanor.Library.Extensions;
        
    /// <summary>
    /// A helper class that calculates the automatic major tick span of
    /// the value axis.
    /// </summary>
    public static class ValueAxisResources
    {
        /// <summary>
        /// This constant describes the cutoff in the automatic tick frequency calculation where the axis is
        /// so large that we're not interested in putting any limits on the tick frequency.
        /// </summary>
        const double c_allowedTickOverflow = 1.3d;
        /// <summary>
        /// Together with c_factor, this gives a desired tick count of 15 * ln(axisSize) - 9, with a
        /// minimum of 1.
        /// </summary>
        const double c_constant = -9.0d;
        const double c_factor = 15.0d;

        /// <summary>
        /// Calculates the automatic major tick span of the value axis based on axis densitny and upper and lower axis bounds.
        /// </summary>
        /// <param name="resolution">Axis density (zoom level).</param>
        /// <param name="minValue">The minimum value on the axis.</param>
        /// <param name="maxValue">The maximum value on the axis.</param>
        public static double CalculateAutomaticMajorTickSpan(double resolution, double minValue, double maxValue)
        {
            // A zero or infinite resolution gives a span of 0, and callers must treat that as no
            // ticks.
            if (resolution.IsCloseTo(0))
                return 0;

            if (double.IsInfinity(resolution))
                return 0;

            // This is the value span per tick before it is snapped to a neat multiple.
            double approximatePerTickLength = ApproximateTickSpan(resolution, minValue, maxValue);
            double floor = CalculateTickSpanFloor(approximatePerTickLength);

            // The result is floor times one of the candidate multipliers, or 0 if no candidate
            // passes.
            return FindMultiplier(minValue, maxValue, approximatePerTickLength, floor);
        }

        private static double ApproximateTickSpan(double resolution, double minValue, double maxValue)
        {
            double valueMagnitude = maxValue - minValue;
            double axisSize = valueMagnitude * resolution;

            // An empty or inverted range gives 0; Log10(0) in the floor step is negative infinity,
            // and FindMultiplier then sees infinite ticks.
            if (valueMagnitude.IsLessThanOrCloseTo(0))
                return 0;

            // For example, axisSize 1000 gives about 94.6 ticks' worth, divided by resolution to
            // give a value span.
            double tickSpan = CalculateTickFrequency(axisSize) / resolution;
            return TrimToActualValueRange(minValue, maxValue, tickSpan);
        }



        /// <summary>Helper method to create a TickSpanFit structure.</summary>
        /// <param name="approximatePerTick">The value to approximate the per tick value to.</param>
        /// <param name="tickSpan">The tick span to try to fit.</param>
        /// <returns>The TickSpanFit.</returns>
        static TickSpanFit CalculateFit(double approximatePerTick, double tickSpan)
        {
            double tickSpanError = Math.Abs(approximatePerTick - tickSpan);
            return new TickSpanFit(tickSpan, tickSpanError);
        }

        // The major tick span is calculated by taking a guess at the desired number of major ticks, based on a logarithm
        // of the axis measured in pixels, then requesting certain fixed values that have been found to give nice looking
        // axes.
        static double CalculateTickFrequency(double axisSize)
        {
            // Axes shorter than e would give a logarithm below 1, so the fixed value 6 is used.
            if (axisSize < Math.E)
                return 6;
            return Math.Max(1d, Math.Log(axisSize) * c_factor + c_constant);
        }

        // We use this in the next function to normalize the tick span onto a normal log10 scale.
        static double CalculateTickSpanFloor(double desiredTickSpan)
        {
            // For example, a desired span of 37 gives p = 1 and a floor of 10.
            double p = Math.Floor(Math.Log10(desiredTickSpan));
            return Math.Pow(10, p);
        }

        static double FindMultiplier(double minValue, double maxValue, double approximatePerTick, double floor)
        {
            // This count limits the multipliers that carry an upper tick limit.
            double estimatedNumberOfTicks = (maxValue - minValue) / approximatePerTick;

            // When either end of the axis is 1, only multipliers that divide 10 evenly are
            // allowed.
            bool allowIndivisible = !1.0.IsCloseTo(maxValue) && !1.0.IsCloseTo(minValue);
            // A floor of 1 or 0.01 rules out fractional multipliers such as 1.5 and 2.5.
            bool allowFraction = !1.0.IsCloseTo(floor) && !0.01.IsCloseTo(floor);

            // The infinite error means the first candidate that passes always wins; if none
            // passes, the span stays 0.
            TickSpanFit minima = new TickSpanFit(0, double.PositiveInfinity);
            void checkNumber(double x, int upperTickLimit = int.MaxValue)
            {
                if (!allowFraction && IsFractional(x))
                    return;

                if (!allowIndivisible && !IsTenDivisibleBy(x))
                    return;

                // The half-tick margin lets an estimate of 2.4 still pass a limit of 2.
                if (estimatedNumberOfTicks > (upperTickLimit + 0.5))
                    return;

                TickSpanFit fit = CalculateFit(approximatePerTick, floor * x);
                // On a tie, the earlier and smaller candidate is kept, so the order of the checks
                // matters.
                minima = (fit.Error < minima.Error) ? fit : minima;
            }
       
            checkNumber(1);
            // Large multipliers are only allowed when few ticks are estimated, which keeps dense
            // axes on neat steps.
            checkNumber(1.5, upperTickLimit: 2);
            checkNumber(2);
            checkNumber(2.5);
            checkNumber(3, upperTickLimit: 3);
            checkNumber(4, upperTickLimit: 3);
            checkNumber(5);
            checkNumber(6, upperTickLimit: 1);
            checkNumber(7, upperTickLimit: 1);
            checkNumber(8, upperTickLimit: 1);
            checkNumber(10);

            return minima.TickSpan;
        }

        /// <summary>
        /// The int cast truncates, and values beyond the int range overflow.
        /// </summary>
        static bool IsFractional(double x) => !(x - (int)x).IsCloseTo(0);
        /// <summary>
        /// For example, 4 fails because 10 / 4 = 2.5, and 2.5 passes because 10 / 2.5 = 4.
        /// </summary>
        static bool IsTenDivisibleBy(double x) => !IsFractional(10 / x);

        static double TrimToActualValueRange(double minValue, double maxValue, double approximatePerTick)
        {
            // The range is the larger distance from zero: for -50 to 20 it is 50.
            double range = Math.Max(-minValue, maxValue);

            // A span may exceed the range by at most 30 percent, so one tick step never greatly
            // overshoots the data.
            if (approximatePerTick > range * c_allowedTickOverflow)
                approximatePerTick = range * c_allowedTickOverflow;

            return approximatePerTick;
        }

        readonly struct TickSpanFit
        {
            public double Error { get; }

            public double TickSpan { get; }

            public TickSpanFit(double tickSpan, double error)
            {
                TickSpan = tickSpan;
                Error = error;
            }
        }
    }
}

/*
 * Immutable value type pairing a start and end DateTime, with a derived duration and year span.
 * Equality and hashing both use the two endpoints, so equal periods hash alike.
 */
using System;
using System.Diagnostics;
using Dratanor.Library.Extensions;

namespace Dratanor.Library
{
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public readonly struct DateTimePeriod : IEquatable<DateTimePeriod>
    {
        public DateTimePeriod(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        private string DebuggerDisplay => ToString();

        public DateTime End { get; }

        public DateTime Start { get; }

        /// <summary>
        /// Negative when End is before Start; call Absolute first to get a non-negative span.
        /// </summary>
        public TimeSpan TimeSpan => End - Start;

        /// <summary>
        /// Swaps the endpoints when End precedes Start, so the result always has Start &lt;= End.
        /// </summary>
        public DateTimePeriod Absolute()
        {
            if (End < Start)
                return new DateTimePeriod(End, Start);

            return new DateTimePeriod(Start, End);
        }

        /// <summary>
        /// DateTime.Equals compares ticks only, so endpoints differing only in Kind still count as
        /// equal.
        /// </summary>
        public bool Equals(DateTimePeriod other)
        {
            if (!Start.Equals(other.Start))
                return false;

            return End.Equals(other.End);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is DateTimePeriod))
                return false;

            var period = (DateTimePeriod)obj;
            return Equals(period);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Start, End);
        }

        public override string ToString()
        {
            return $"{Start}-{End}";
        }

        /// <summary>
        /// Difference of the two YearFraction values, so a reversed period gives a negative result.
        /// </summary>
        public double TotalYears()
        {
            double yearStart = Start.YearFraction();
            double yearEnd = End.YearFraction();

            return yearEnd - yearStart;
        }
    }
}

/*
 * Immutable condition holding a count of trial days and compared by that number alone.
 */
#nullable enable annotations

namespace Dratanor.WebApi.Models.UserGuide
{
    public sealed class TrialDaysLeftCondition : ICondition
    {
        public TrialDaysLeftCondition(int daysLeft)
        {
            this.DaysLeft = daysLeft;
        }

        public int DaysLeft { get; }

        public override bool Equals(object? obj) => obj is TrialDaysLeftCondition other && DaysLeft == other.DaysLeft;
        /// <summary>
        /// An int hashes to itself, so 3 days gives -1170855649 + 3 = -1170855646.
        /// </summary>
        public override int GetHashCode() => -1170855649 + DaysLeft.GetHashCode();
    }
}

using System;

namespace Dratanor.Oak.Core.Modification
{
    /// <summary>
    /// How well a suggestion fits: its priority ranks first, then its value (the share of the
    /// selection it matches, 0 to 1).
    /// </summary>
    public readonly record struct SuggestionScore(double Value, SuggestionPriority Priority) : IComparable<SuggestionScore>
    {
        /// <summary>
        /// A full match with normal priority.
        /// </summary>
        public static SuggestionScore Default { get; } = new(1, SuggestionPriority.Normal);

        public int CompareTo(SuggestionScore other)
        {
            var byPriority = Priority.CompareTo(other.Priority);
            return byPriority != 0 ? byPriority : Value.CompareTo(other.Value);
        }
    }
}

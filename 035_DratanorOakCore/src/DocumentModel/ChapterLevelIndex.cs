/*
 * Wraps a uint counter for chapter positions. Comparison and ordering go by the raw value, and the
 * counter moves only through new instances returned by Increment and Decrement.
 */
using System;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// Immutable counter for a Chapter level, within a same-same Table of Content.
/// </summary>
public readonly struct ChapterLevelIndex(uint value) : IEquatable<ChapterLevelIndex>
{
    /// <summary>
    /// Index 0, the starting point from which Increment counts upward.
    /// </summary>
    public static readonly ChapterLevelIndex First = new(0);

    public uint Value { get;} = value;

    /// <summary>
    /// Stops at zero: First.Decrement() returns First, so 0 never wraps to uint.MaxValue.
    /// </summary>
    public ChapterLevelIndex Decrement() => Value > 0 ? new(Value - 1) : this;

    #region IEquatable<>

    public bool Equals(ChapterLevelIndex other) => Value == other.Value;

    public override bool Equals(object? other) => other is ChapterLevelIndex o && Equals(o);

    public override int GetHashCode() => Value.GetHashCode();

    #endregion
    
    /// <summary>
    /// Has no upper guard: at uint.MaxValue, Value + 1 wraps to 0 in an unchecked context and
    /// throws OverflowException in a checked one.
    /// </summary>
    public ChapterLevelIndex Increment() => new(Value + 1);

    public override string ToString() => $"ChapterLevelIndex: {Value}";
    
    public static bool operator ==(ChapterLevelIndex left, ChapterLevelIndex right) => left.Equals(right);

    public static bool operator !=(ChapterLevelIndex left, ChapterLevelIndex right) => !(left == right);

    /// <summary>
    /// The relational operators compare Value directly, so index 1 &lt; index 2 and First &lt;= any
    /// index.
    /// </summary>
    public static bool operator <=(ChapterLevelIndex left, ChapterLevelIndex right) => left.Value <= right.Value;
    
    public static bool operator <(ChapterLevelIndex left, ChapterLevelIndex right) => left.Value < right.Value;

    public static bool operator >=(ChapterLevelIndex left, ChapterLevelIndex right) => left.Value >= right.Value;

    public static bool operator >(ChapterLevelIndex left, ChapterLevelIndex right) => left.Value > right.Value;
}

using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// Saved data holds only Value, under member index 0.
/// </summary>
public readonly struct ChapterLevel : IEquatable<ChapterLevel>
{
   /// <summary>
   /// MaxLevel of 2 is the deepest level allowed, so three levels such as "1.2.3" at most. The
   /// constructor and the + operator do not enforce it.
   /// </summary>
   public static readonly ChapterLevel MaxLevel = new(2);
   public static readonly ChapterLevel MinLevel = new(0);
   /***********
     * PUBLIC CONSTRUCTORS
     */

   /// <summary>
   /// Creates a chapter level.
   /// </summary>
   /// <param name="value">The nested depth, zero based. A value of zero is the root level.
   /// "5" is, because of zero-base, the sixt level, e.g. " 1.4.2.3.5".</param>
   public ChapterLevel(uint value)
   {
      Value = value;
   }

   /***********
     * PUBLIC PROPERTIES
     */

   /// <summary>
   /// Gets whether <see cref="Value"/> is zero.
   /// </summary>
   public bool IsTopLevel => Value == 0;

   /// <summary>
   /// Gets the nested depth, zero based. A value of zero is the root level.
   /// "5" is, because of zero-base, the sixt level, e.g. " 1.4.2.3.5".
   /// </summary>
   public uint Value { get; }

   /***********
     * PUBLIC METHODS
     */

   /// <summary>
   /// Decrements the level by one, without resulting in negative values.
   /// </summary>
   /// <returns>The decremented ChapterLevel, or <see cref="MinLevel"/> if 0 was then closest value.</returns>
   public ChapterLevel Decrement()
   {
      // Level 1 maps straight to MinLevel, which is the same as 1 - 1, and the guard keeps level 0
      // from wrapping round as an unsigned value.
      return Value > 1 ? new(Value - 1) : MinLevel;
   }

   /// <inheritdoc />
   public bool Equals(ChapterLevel other)
   {
      return Value == other.Value;
   }

   /// <inheritdoc />
   public override bool Equals(object? other)
   {
      return other is ChapterLevel otherAsChapterLevel && Equals(otherAsChapterLevel);
   }

   /// <inheritdoc />
   public override int GetHashCode()
   {
      return Value.GetHashCode();
   }

   /// <summary>
   /// Increments the level by one, without resulting in a higher value than <see cref="MaxLevel"/>.
   /// </summary>
   public ChapterLevel Increment()
   {
      // Level 1 gives MaxLevel, which equals 1 + 1; any value at or above the maximum is clamped
      // to MaxLevel.
      return Value + 1 < MaxLevel.Value ? new(Value + 1) : MaxLevel;
   }

   /// <inheritdoc />
   public override string ToString()
   {
      return $"ChapterLevel: {Value}";
   }

   /***********
     * OPERATORS
     */
   public static bool operator ==(ChapterLevel left, ChapterLevel right)
   {
      return left.Equals(right);
   }

   public static bool operator !=(ChapterLevel left, ChapterLevel right)
   {
      return !(left == right);
   }

   public static bool operator <=(ChapterLevel left, ChapterLevel right)
   {
      return left.Value <= right.Value;
   }

   public static bool operator <(ChapterLevel left, ChapterLevel right)
   {
      return left.Value < right.Value;
   }

   public static bool operator >=(ChapterLevel left, ChapterLevel right)
   {
      return left.Value >= right.Value;
   }

   public static bool operator >(ChapterLevel left, ChapterLevel right)
   {
      return left.Value > right.Value;
   }

   public static ChapterLevel operator -(ChapterLevel minuend, uint subtrahend)
   {
      // This is unsigned subtraction, so subtracting more than Value wraps to a very large level
      // unless checked arithmetic is on; no clamping to MinLevel happens here.
      return new(minuend.Value - subtrahend);
   }

   public static ChapterLevel operator +(ChapterLevel augend, uint addend)
   {
      // Unlike Increment, this does not clamp to MaxLevel.
      return new(augend.Value + addend);
   }

   /***********
     * CLASSES
     */
   public sealed class Serializer : CompositeSerializer<ChapterLevel>
   {
      protected override void Configure()
      {
         // Since the constructor is skipped on load, no rule in it runs for saved data.
         SkipConstructor = true;
         this.RegisterMember(0, p => p.Value);
      }
   }
}

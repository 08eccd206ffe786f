using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// The index within a particular chapter.
/// </summary>
public sealed class ChapterIndex : IEquatable<ChapterIndex>
{
   /***********
     * PUBLIC FIELDS
     */

   /// <summary>
   /// The first chapter index that can be created.
   /// </summary>
   public static readonly ChapterIndex First = Create([0]);

   /***********
     * PUBLIC CONSTRUCTORS
     */

   /// <summary>
   /// Create a chapter index.
   /// </summary>
   /// <param name="indices">The order-indices per level. Level "1.2.3" would for instance
   /// be the values 1, 2, and 3.</param>
   /// <returns>The resulting <see cref="ChapterIndex"/>.</returns>
   public static ChapterIndex Create(params ImmutableArray<ChapterLevelIndex> indices)
   {
      // The array is stored as given; the constructor only checks that it holds at least one
      // level.
      return new(indices);
   }

   /// <summary>
   /// Create a chapter index.
   /// </summary>
   /// <param name="indices">The order-indices per level. Level "1.2.3" would for instance
   /// be the values 1, 2, and 3.</param>
   /// <returns>The resulting <see cref="ChapterIndex"/>.</returns>
   public static ChapterIndex Create(params IEnumerable<uint> indices)
   {
      // Each number becomes one level in order, so Create(1, 2, 3) gives level 2 with index 3. An
      // empty sequence throws from the constructor.
      return new(indices.Select(x => new ChapterLevelIndex(x)).ToImmutableArray());
   }

   /// <summary>
   /// Creates a chapter index.
   /// </summary>
   /// <param name="indices">The indices of each level. The levels are ordered in the array. A
   /// level of 0 is at array index 0 and so on. The length of the array must be at least one.
   /// </param>
   /// <exception cref="ArgumentException">The <paramref name="indices"/> array length
   /// was not greater than 0.</exception>
   public ChapterIndex(ImmutableArray<ChapterLevelIndex> indices)
   {
      // Every other member reads the last element as the current level, so an index with no levels
      // cannot be created.
      if (indices.Length < 1)
      {
         throw new ArgumentException($"The indices array must have a length of at least one (1) item. Length was [{indices.Length}]");
      }

      _levelIndices = indices;
   }

   /***********
     * PUBLIC PROPERTIES
     */

   /// <summary>
   /// Gets the index of the current level, for instance "3" in "1.2.3".
   /// </summary>
   public ChapterLevelIndex Index => GetIndexForLevel(Level);

   /// <summary>
   /// The level of the chapter index. "1" would be level "0", while "1.1" would be level "1",
   /// and "1.1.1" would be level "2" and so on.
   /// </summary>
   public ChapterLevel Level => new((uint)(_levelIndices.Length - 1));

   /***********
     * IMPLEMENTED INTERFACE METHODS
     */

   /// <inheritdoc />
   public bool Equals(ChapterIndex? other)
   {
      if (ReferenceEquals(this, other)) return true;

      if (other is null)
      {
         return false;
      }

      // Two indices are equal only when every level matches in order, so "1.2" and "1.2.0" differ.
      return _levelIndices.SequenceEqual(other._levelIndices);
   }

   /***********
     * PUBLIC METHODS
     */

   /// <inheritdoc />
   public override bool Equals(object? obj)
   {
      return Equals(obj as ChapterIndex);
   }

   /// <inheritdoc />
   public override int GetHashCode()
   {
      // The hash uses only the depth and the last index, so "1.2.3" and "4.5.3" share a hash;
      // equality still compares every level.
      return _levelIndices.Length == 0
         ? 0
         : HashCode.Combine(_levelIndices.Length, _levelIndices[^1]);
   }

   /// <summary>
   /// Gets the chapter index at a specific level.
   /// </summary>
   /// <param name="level">The level for which it the index is requested.</param>
   /// <returns>The resulting <see cref="ChapterLevelIndex"/>.</returns>
   /// <exception cref="ArgumentOutOfRangeException">The requested level was not available
   /// in the chapter index.</exception>
   public ChapterLevelIndex GetIndexForLevel(ChapterLevel level)
   {
      // A level above int.MaxValue turns negative here, which the lower-bound check catches.
      var levelIndex = (int)level.Value;
      if (levelIndex < 0 || levelIndex >= _levelIndices.Length)
      {
         throw new ArgumentOutOfRangeException(nameof(level));
      }

      return _levelIndices[levelIndex];
   }

   /// <summary>
   /// Returns a copy of the chapter index where the index of the current level is incremented by
   /// one place. "1.1.5" would for instance change to "1.1.6".
   /// </summary>
   public ChapterIndex IncrementIndex()
   {
      return SetIndex(Index.Increment());
   }

   /// <summary>
   /// Returns a copy of the chapter index where a new level has been created. "1.1.5" would for instance change to "1.1.5.1".
   /// </summary>
   public ChapterIndex IncrementLevel()
   {
      // This adds a level without checking ChapterLevel.MaxLevel, so the result can be deeper than
      // level 2.
      return new(_levelIndices.Add(ChapterLevelIndex.First));
   }

   /// <summary>
   /// Returns a copy of the chapter index, where the index of the current level is set to a specific value.
   /// </summary>
   /// <param name="index">The new value of the index for the current level. "1.1.5" would for instance change to "1.1.<b>index-value</b>".</param>
   /// <exception cref="InvalidOperationException">The chapter index didn't have any defined levels 
   /// before this operation.</exception>
   public ChapterIndex SetIndex(ChapterLevelIndex index)
   {
      if (_levelIndices.Length == 0)
      {
         throw new InvalidOperationException("Cannot set a list index without any levels.");
      }

      // Returning the same instance when nothing changes lets callers use a reference check to
      // spot a change.
      if (index.Equals(_levelIndices[^1])) return this;

      return new ChapterIndex(_levelIndices.SetItem(_levelIndices.Length - 1, index));
   }

   /// <summary>
   /// Returns a copy of the chapter index, where the level has been changed to a new value.
   /// </summary>
   /// <param name="level">The new level. "1.1.5" would for instance change to "1.1.5.<b>0</b>" if the level was 3.
   /// If the level was one less, e.g. 2, the result would instead be "1.1",
   /// If the level was two less, e.g. 1, the result would instead be "1",</param>
   public ChapterIndex SetLevel(ChapterLevel level)
   {
      var currentLevel = Level;
      if (level == currentLevel)
      {
         return this;
      }

      // Going deeper appends First once per new level; going shallower keeps level + 1 items. From
      // "1.1.5" (level 2), level 4 gives "1.1.5.0.0" and level 0 gives "1".
      var newLevels = level > currentLevel
         ? _levelIndices.AddRange(Enumerable.Repeat(ChapterLevelIndex.First, (int)(level.Value - currentLevel.Value)))
         : _levelIndices.Take((int)level.Value + 1).ToImmutableArray();
      return new(newLevels);
   }

   /***********
     * OPERATORS
     */
   public static bool operator ==(ChapterIndex left, ChapterIndex right)
   {
      // Two null operands compare as equal; a single null operand compares as not equal.
      return left is null ? right is null : left.Equals(right);
   }

   public static bool operator !=(ChapterIndex left, ChapterIndex right)
   {
      return !(left == right);
   }

   /***********
     * PRIVATE FIELDS
     */
   private readonly ImmutableArray<ChapterLevelIndex> _levelIndices;
}

/*
 * Describes list bullets and the numbered position of a list item within nested levels. A list
 * item index holds one entry per nesting level, outermost first, and each entry carries a number
 * and an active flag. Changes never modify an index in place; they return new instances that share
 * nothing mutable.
 */
using System.Collections.Immutable;
using System.Linq;
using Grunt.Chromatics;
using Dratanor.Elements.Primitives;

namespace Dratanor.Elements.Text
{
    public sealed record ListDefinition(
        BulletStyle BulletStyle,
        Color? BulletColor = null,
        double? BulletSize = null)
    {
        public static readonly ListDefinition None = new ListDefinition(BulletStyle.None, null, null);

        public bool IsNone => this.BulletStyle == BulletStyle.None;
    }

    public sealed record LevelIndex(uint Value, bool IsActive)
    {
        /// <summary>
        /// Active and inactive entries with the same number are different values under record
        /// equality.
        /// </summary>
        public static LevelIndex Active(uint value) => new(value, IsActive: true);

        public static LevelIndex Inactive(uint value) => new(value, IsActive: false);

        public static readonly LevelIndex None = LevelIndex.Inactive(0);
    }

    /// <summary>
    /// Level is the entry count minus one, so the None index, with no entries, has Level -1 and
    /// reports LevelIndex.None as its Index.
    /// </summary>
    public sealed class ListItemIndex : IEquatable<ListItemIndex>
    {
        public static readonly ListItemIndex None = new(ImmutableArray<LevelIndex>.Empty);

        public ListItemIndex(params ImmutableArray<LevelIndex> indices)
        {
            this._levelIndices = indices;
        }

        /// <summary>
        /// Each given number becomes an active entry, e.g. (1, 2) gives two active levels with
        /// Level 1.
        /// </summary>
        public ListItemIndex(params IEnumerable<uint> indices)
            : this(indices.Select(x => LevelIndex.Active(x)).ToImmutableArray())
        {
        }

        public LevelIndex Index => this.IsNone ? LevelIndex.None : this.GetIndexForLevel(this.Level);

        public bool IsNone => this._levelIndices.IsEmpty;

        public int Level => this._levelIndices.Length - 1;

        public bool Equals(ListItemIndex? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is null)
                return false;

            return this._levelIndices.SequenceEqual(other._levelIndices);
        }

        public override bool Equals(object? obj) => this.Equals(obj as ListItemIndex);

        /// <summary>
        /// Hashes only the depth and deepest entry; equal sequences always share both, so this
        /// agrees with the element-wise Equals.
        /// </summary>
        public override int GetHashCode()
        {
            if (this._levelIndices.Length == 0)
                return 0;

            return HashCode.Combine(
                this._levelIndices.Length,
                this._levelIndices[this._levelIndices.Length - 1]);
        }

        public LevelIndex GetIndexForLevel(int level)
        {
            var index = level;
            if (index < 0 || index >= this._levelIndices.Length)
                throw new ArgumentOutOfRangeException(nameof(level));

            return this._levelIndices[index];
        }

        /// <summary>
        /// Appends an inactive zero entry, e.g. [1, 2] becomes [1, 2, inactive 0] with Level 2.
        /// </summary>
        public ListItemIndex IncrementLevel() => new ListItemIndex(
            this._levelIndices.Add(LevelIndex.None));

        public ListItemIndex SetIndex(LevelIndex index)
        {
            if (this._levelIndices.Length == 0)
                throw new InvalidOperationException("Cannot set a list index without any levels.");

            // Record equality lets an unchanged entry return the same instance instead of
            // allocating.
            if (this._levelIndices[this._levelIndices.Length - 1] == index)
                return this;

            return new ListItemIndex(
                this._levelIndices.SetItem(
                    this._levelIndices.Length - 1,
                    index));
        }

        private readonly ImmutableArray<LevelIndex> _levelIndices;
    }
}

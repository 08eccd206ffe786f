using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Category axis level.
/// </summary>
public sealed class CategoryAxisLevel : IAxisLevel, IEquatable<IAxisLevel>, IEquatable<CategoryAxisLevel>
{
    /// <summary>
    /// Create axis level.
    /// </summary>
    public static CategoryAxisLevel Create() => new CategoryAxisLevel(0);

    /// <summary>
    /// Create axis level.
    /// </summary>
    public static CategoryAxisLevel Create(int level) => new CategoryAxisLevel(level);

    /// <summary>
    /// Create axis level.
    /// </summary>
    public CategoryAxisLevel(int level)
    {
        // Any int is accepted. Create() with no argument uses level 0.
        Level = level;
    }

    /// <inheritdoc />
    public int Level { get; }

    /// <inheritdoc />
    public bool Equals(CategoryAxisLevel? other) => other?.Level.Equals(Level) ?? false;

    /// <inheritdoc />
    public bool Equals(IAxisLevel? other) => Equals(other as CategoryAxisLevel);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is CategoryAxisLevel asAxis && Equals(asAxis);

    /// <inheritdoc />
    public override int GetHashCode() => HashCode.Combine(Level);

    /// <summary>
    /// Serializer.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<CategoryAxisLevel>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<int>(0, nameof(Level));
        }
    }
}

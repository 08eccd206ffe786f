/*
 * Describes an immutable cell graphic that draws one shape, compared and hashed by its ShapeType
 * alone; the nested serializer stores that value as member 0.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// A cell graphic (see <see cref="IStaticCellGraphics"/>) drawing a shape of the given <see cref="ShapeType"/>.
/// </summary>
public sealed class ShapeStaticCellGraphics :
    IStaticCellGraphics,
    IEquatable<ShapeStaticCellGraphics>
{
    public ShapeStaticCellGraphics(ShapeType shapeType)
    {
        ShapeType = shapeType;
    }

    public ShapeType ShapeType { get; }

    public bool Equals(ShapeStaticCellGraphics? other)
        => other is not null && ShapeType == other.ShapeType;

    public override bool Equals(object? obj)
        => obj is ShapeStaticCellGraphics other && Equals(other);

    /// <summary>
    /// Hashes only the shape type, the one value Equals compares, so equal graphics hash alike.
    /// </summary>
    public override int GetHashCode()
        => ShapeType.GetHashCode();

    public sealed class Serializer : CompositeSerializer<ShapeStaticCellGraphics>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ShapeType>(0, nameof(ShapeType));
        }
    }
}

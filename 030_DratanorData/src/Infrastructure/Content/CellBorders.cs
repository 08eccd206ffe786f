using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Data.Infrastructure.Content;

/// <summary>
/// Optional border styling for a single cell, one <see cref="BorderStyle"/> per edge.
/// A <see langword="null"/> edge means no border on that side.
/// </summary>
public sealed record CellBorders(BorderStyle? Left, BorderStyle? Top, BorderStyle? Right, BorderStyle? Bottom)
{
    /// <summary>
    /// Records compare by value, so any all-null instance equals None.
    /// </summary>
    public static readonly CellBorders None = new(null, null, null, null);

    /// <summary>True when all four sides are <see langword="null"/> (no borders at all).</summary>
    public bool IsEmpty => Left is null && Top is null && Right is null && Bottom is null;

    public sealed class Serializer : CompositeSerializer<CellBorders>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Numbering runs Top, Right, Bottom, Left, not the constructor's Left-first order;
            // keep it fixed, as stored members are keyed by it.
            RegisterMember<BorderStyle>(0, "Top");
            RegisterMember<BorderStyle>(1, "Right");
            RegisterMember<BorderStyle>(2, "Bottom");
            RegisterMember<BorderStyle>(3, "Left");
        }
    }
}

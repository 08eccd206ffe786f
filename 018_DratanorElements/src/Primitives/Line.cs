using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Dratanor.Library.Extensions;
using Dratanor.Serialization.Composites;

namespace Dratanor.Elements.Primitives;

/// <summary>
///     Represents a line style defined by its dash segments.
/// </summary>
public class Line
{
    /// <summary>
    ///     Creates a solid line (no dashes).
    /// </summary>
    public Line(float dash)
    {
        // AsImmutableArray wraps the new array without copying it. Nothing else holds that array,
        // so Definition cannot change. A single element is exactly what IsSolid tests, whatever
        // the dash value.
        Definition = ImmutableCollectionsMarshal.AsImmutableArray([dash]);
    }

    /// <summary>
    ///     Creates a dashed line with the specified dash and space lengths.
    /// </summary>
    /// <param name="dash">Length of each dash.</param>
    /// <param name="distance">Length of each space between dashes.</param>
    public Line(float dash, float distance)
    {
        Definition = ImmutableCollectionsMarshal.AsImmutableArray([dash, distance]);
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="Line" /> class.
    /// </summary>
    /// <param name="definition">Dash pattern definition.</param>
    public Line(ImmutableArray<float> definition)
    {
        // The array is stored without a length check. An empty definition matches neither IsSolid
        // nor any named pattern, and ToString prints it as "Dashed {0}".
        Definition = definition;
    }

    /// <summary>
    ///     Gets the standard dashed line (2 unit dash, 3 unit space).
    /// </summary>
    public static Line Dash { get; } = new(2f, 3f);

    /// <summary>
    ///     Gets the standard dotted line (1 unit dash, 1 unit space).
    /// </summary>
    public static Line Dot { get; } = new(1f, 1f);

    /// <summary>
    ///     Gets the long dashed line (6 unit dash, 3 unit space).
    /// </summary>
    public static Line LongDash { get; } = new(6f, 3f);

    /// <summary>
    ///     Gets the medium dashed line (4 unit dash, 3 unit space).
    /// </summary>
    public static Line MediumDash { get; } = new(4f, 3f);

    /// <summary>
    ///     Gets the solid line (no dashes).
    /// </summary>
    public static Line Solid { get; } = new(1f);

    /// <summary>
    ///     Gets the spaced dotted line (1 unit dash, 3 unit space).
    /// </summary>
    public static Line SpacedDot { get; } = new(1f, 3f);

    /// <summary>
    ///     Gets the dash pattern definition.
    /// </summary>
    public ImmutableArray<float> Definition { get; }

    /// <summary>
    ///     Gets a value indicating whether this line matches the standard dashed line pattern (2 unit dash, 3 unit space).
    /// </summary>
    public bool IsDash =>
        Definition.Length == 2 &&
        Definition[0].IsCloseTo(2f) &&
        Definition[1].IsCloseTo(3f);

    /// <summary>
    ///     Gets a value indicating whether this line matches the standard dotted line pattern (1 unit dash, 1 unit space).
    /// </summary>
    public bool IsDot =>
        Definition.Length == 2 &&
        Definition[0].IsCloseTo(1f) &&
        Definition[1].IsCloseTo(1f);

    /// <summary>
    ///     Gets a value indicating whether this line matches the long dashed line pattern (6 unit dash, 3 unit space).
    /// </summary>
    public bool IsLongDash =>
        Definition.Length == 2 &&
        Definition[0].IsCloseTo(6f) &&
        Definition[1].IsCloseTo(3f);

    /// <summary>
    ///     Gets a value indicating whether this line matches the medium dashed line pattern (4 unit dash, 3 unit space).
    /// </summary>
    public bool IsMediumDash =>
        Definition.Length == 2 &&
        Definition[0].IsCloseTo(4f) &&
        Definition[1].IsCloseTo(3f);

    /// <summary>
    ///     Gets a value indicating whether this line is a solid line (a single dash value with no spaces).
    /// </summary>
    public bool IsSolid => Definition.Length == 1;

    /// <summary>
    ///     Gets a value indicating whether this line matches the spaced dotted line pattern (1 unit dash, 3 unit space).
    /// </summary>
    public bool IsSpacedDot =>
        Definition.Length == 2 &&
        Definition[0].IsCloseTo(1f) &&
        Definition[1].IsCloseTo(3f);

    /// <summary>
    ///     Compares two <see cref="Line" /> instances for equality.
    /// </summary>
    /// <param name="other">The other object to compare with.</param>
    /// <returns>True if the lines have the same definition; otherwise false.</returns>
    public override bool Equals(object? other)
    {
        // Equality is exact, element by element, while the Is* properties use IsCloseTo. A
        // definition very near but not exactly (2, 3) therefore reports IsDash yet is not equal to
        // Dash.
        return other is Line line &&
               Definition.AsSpan()
                   .SequenceEqual(line.Definition.AsSpan());
    }

    /// <summary>
    ///     Returns a hash code based on the line's definition.
    /// </summary>
    /// <returns>A hash code combining all values in the definition.</returns>
    public override int GetHashCode()
    {
        // Segments are added in order, so (2, 3) and (3, 2) hash differently. This matches the
        // ordered comparison in Equals.
        var hash = new HashCode();
        foreach (var segment in Definition)
        {
            hash.Add(segment);
        }

        return hash.ToHashCode();
    }

    /// <summary>
    ///     Returns a string representation of this line.
    /// </summary>
    /// <returns>A descriptive string for this line.</returns>
    public override string ToString()
    {
        // Non-solid lines show only their segment count. The doubled braces print literal braces,
        // so Dash prints as "Dashed {2}".
        return IsSolid
            ? "Solid"
            : $"Dashed {{{Definition.Length}}}";
    }

    /// <summary>
    ///     Provides a serializer for <see cref="Line" />.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<Line>
    {
        /// <summary>
        ///     Configures the serializer for the <see cref="Line" /> type.
        /// </summary>
        protected override void Configure()
        {
            SkipConstructor = true;
            // Member 0 is a plain float array registered only for migration. Member 1 holds the
            // current ImmutableArray definition.
            RegisterMigration<float[]>(0);
            RegisterMember<ImmutableArray<float>>(1, nameof(Definition));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // This runs only when member 1 was not written. The float array from member 0 is then
            // converted and written into member 1, so data holding only member 0 still yields a
            // Definition.
            if (!message.IsExplicitlySet(1))
            {
                var asImmutableArray = ImmutableArray.ToImmutableArray(message.GetMemberValue<float[]>(0));
                message.OverwriteValue(1, asImmutableArray);
            }
        }
    }
}

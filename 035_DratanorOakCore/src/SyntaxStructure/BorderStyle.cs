using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Holds styling data for a table border.
/// </summary>
/// <param name="ZOrder">
/// The position in the draw order, where greater numbers are drawn closer to the reader.
/// </param>
/// <param name="Visibility">
/// A flag indicating whether the border should be drawn (<see langword="true"/>), or
/// not (<see langword="false"/>).
/// </param>
/// <param name="Color">The border color.</param>
/// <param name="Thickness">The border thickness.</param>
/// <param name="Line">The shape of the border line.</param>
public record BorderStyle(int ZOrder, bool Visibility, IColorPointer Color, double Thickness, Line Line)
{
    /// <summary>
    /// Constructs an immutable <see cref="BorderStyle"/> primitive serializer instance.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<BorderStyle>
    {
        /// <inheritdoc cref="CompositeSerializer{TBinding}.Configure"/>
        protected override void Configure()
        {
            // The members are assigned from the registered slots below, not passed through the
            // positional record constructor.
            SkipConstructor = true;

            // Keys 0 to 4 fix each member's slot in the serialized form. Reordering or reusing a
            // key changes how existing data maps onto these properties.
            RegisterMember<int>(0, nameof(BorderStyle.ZOrder));
            RegisterMember<bool>(1, nameof(BorderStyle.Visibility));
            RegisterMember<IColorPointer>(2, nameof(BorderStyle.Color));
            RegisterMember<double>(3, nameof(BorderStyle.Thickness));
            RegisterMember<Line>(4, nameof(BorderStyle.Line));
        }
    }
}

/*
 * Describes a border as an immutable record of color pointer, thickness and line style, with the
 * value equality records provide; the nested serializer stores the three components as members 0
 * to 2.
 */
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// A border specification: color, thickness and line style, in one immutable record.
/// </summary>
public sealed record StaticBorderStyle(
    IColorPointer ColorPointer,
    double        Thickness,
    BorderLineStyle LineStyle)
{
    public sealed class Serializer : CompositeSerializer<StaticBorderStyle>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<IColorPointer>    (0, nameof(ColorPointer));
            RegisterMember<double>           (1, nameof(Thickness));
            RegisterMember<BorderLineStyle>  (2, nameof(LineStyle));
        }
    }
}

using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Data.Infrastructure.Content;

/// <summary>
/// Describes a single border edge: its <see cref="Color"/>, <see cref="Thickness"/> (in points),
/// and <see cref="LineStyle"/>.
/// </summary>
public sealed record BorderStyle(Color Color, double Thickness, BorderLineStyle LineStyle)
{
    public sealed class Serializer : CompositeSerializer<BorderStyle>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Keep these numbers and names fixed, since each member is stored under them.
            RegisterMember<Color>(0, "Color");
            RegisterMember<double>(1, "Thickness");
            RegisterMember<BorderLineStyle>(2, "LineStyle");
        }
    }
}

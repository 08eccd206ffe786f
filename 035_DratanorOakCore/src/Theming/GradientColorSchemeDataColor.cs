using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// A stop of a gradient colour scheme: its colour and its offset from 0 to 1.
/// </summary>
public sealed record GradientColorSchemeDataColor(Color Color, double Offset)
{
    public sealed class Serializer : CompositeSerializer<GradientColorSchemeDataColor>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Color>(0, nameof(Color));
            RegisterMember<double>(1, nameof(Offset));
        }
    }
}

/*
 * Defines a calculated high-contrast pointer that carries an explicit dark and light color, with
 * value equality over both colors supplied by the record struct.
 */
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public readonly record struct PaletteHighContrastColorPointer(Color DarkColor, Color LightColor) : ICalculatedColorPointer
{
    /// <summary>
    /// Delegates to the record's generated equality, so two pointers match only when DarkColor and
    /// LightColor both match.
    /// </summary>
    public bool Equals(IColorPointer other)
    {
        if (other is PaletteHighContrastColorPointer pointer)
        {
            return Equals(pointer);
        }

        return false;
    }

    public sealed class Serializer : CompositeSerializer<PaletteHighContrastColorPointer>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Color>(0u, nameof(PaletteHighContrastColorPointer.DarkColor));
            RegisterMember<Color>(1u, nameof(PaletteHighContrastColorPointer.LightColor));
        }
    }
}

/*
 * Turns a color property value into a color pointer, keeping the value's own pointer where one can
 * be read from it and otherwise building one from the resolved color.
 */
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public static class ISyntaxPropertyValueBaseExtensions {
    public static IColorPointer ExtractColorPointer(this ISyntaxPropertyValueBase<Color> PropertyValue, ITraceableValue<Color> ResolvedValue, ISyntaxAmbientContext ambientContext) {
        // Arms are tried in order. A font color that is not an ActualFontColorValue falls to the
        // last arm, where transparent becomes NoneColorPointer and any other color goes through
        // ColorPointer.FromColor.
        return PropertyValue switch {
            ColorPropertyValue cpv => cpv.Pointer,
            FontColorPropertyValue fcp when fcp.FontColorValue is ActualFontColorValue afcv => afcv.FontColor,
            ColorSchemeBrush brush => brush.ResolveColorPointer(ambientContext),
            _ => ResolvedValue.Value == Colors.Transparent ? default(NoneColorPointer) : ColorPointer.FromColor(ResolvedValue.Value),
        };
    }
}

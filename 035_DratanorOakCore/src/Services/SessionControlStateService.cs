/*
 * Holds mutable border settings for whoever shares this service: color, line style and thickness,
 * starting as black, the style type's default value and thickness 1. The properties read and write
 * the fields with no validation.
 */
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Services;

public sealed class SessionControlStateService
{
    private IColorPointer _staticBorderColor = ColorPointer.FromColor(Colors.Black);
    private BorderLineStyle _staticBorderStyle;
    private DoubleT _staticBorderThickness = new(1);

    public IColorPointer StaticBorderColor
    {
        get => _staticBorderColor;
        set => _staticBorderColor = value;
    }

    public BorderLineStyle StaticBorderStyle
    {
        get => _staticBorderStyle;
        set => _staticBorderStyle = value;
    }

    public DoubleT StaticBorderThickness
    {
        get => _staticBorderThickness;
        set => _staticBorderThickness = value;
    }
}

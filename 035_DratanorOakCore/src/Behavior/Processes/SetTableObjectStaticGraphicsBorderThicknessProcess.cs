/*
 * Sets a static border thickness for one target of a table object: thickness and target form a
 * StaticCustomization pushed onto GraphicsBorderThickness, and the pushed value is piped into
 * WithGraphicsBorderThickness and then WithStaticStyle.
 */
#region Using Directives

using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

#endregion

namespace Dratanor.Oak.Core.Behavior.Processes;

/// <summary/>
public sealed class SetTableObjectStaticGraphicsBorderThicknessProcess(
    double thickness,
    IStaticCustomizationTarget target)
    : IProcess<TableObject, TableObject>
{
    private readonly IStaticCustomizationTarget _target = target ?? throw new ArgumentNullException(nameof(target));
    private readonly double _thickness = thickness;

    /// <summary/>
    public TableObject Resolve(TableObject input)
    {
        // A null input throws here, before any style is read.
        ArgumentNullException.ThrowIfNull(input);

        var customization = new StaticCustomization<double>(_target, _thickness);

        return
            input.Style.GraphicsBorderThickness.Push(customization)
                .Pipe(input.Style.WithGraphicsBorderThickness)
                .Pipe(input.WithStaticStyle);
    }
}

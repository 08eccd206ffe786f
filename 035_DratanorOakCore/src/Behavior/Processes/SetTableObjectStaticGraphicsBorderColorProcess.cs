/*
 * Sets a static border colour for one target of a table object. Resolve wraps the colour pointer
 * and target in a StaticCustomization, pushes it onto the style's GraphicsBorderColor, then pipes
 * the result through WithGraphicsBorderColor and WithStaticStyle in turn.
 */
#region Using Directives

using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;

#endregion

namespace Dratanor.Oak.Core.Behavior.Processes;

/// <summary/>
public sealed class SetTableObjectStaticGraphicsBorderColorProcess(
    IColorPointer color,
    IStaticCustomizationTarget target)
    : IProcess<TableObject, TableObject>
{
    private readonly IColorPointer _color = color ?? throw new ArgumentNullException(nameof(color));
    private readonly IStaticCustomizationTarget _target = target ?? throw new ArgumentNullException(nameof(target));

    /// <summary/>
    public TableObject Resolve(TableObject input)
    {
        // Checked first because the pipeline below reads input.Style.
        ArgumentNullException.ThrowIfNull(input);

        var customization = new StaticCustomization<IColorPointer>(_target, _color);

        return
            input.Style.GraphicsBorderColor.Push(customization)
                .Pipe(input.Style.WithGraphicsBorderColor).Pipe(input.WithStaticStyle);
    }
}

/*
 * Sets a static secondary fill colour for one target of a table object. Resolve pairs target and
 * colour pointer in a StaticCustomization, pushes it onto the style's SecondaryBackground, and
 * pipes the result through WithSecondaryBackground and then WithStaticStyle.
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
public sealed class SetTableObjectStaticSecondaryFillColorProcess(
    IColorPointer color,
    IStaticCustomizationTarget target)
    : IProcess<TableObject, TableObject>
{
    /// <summary>
    /// Colour and target are both rejected when null at construction, and Resolve checks its input
    /// itself.
    /// </summary>
    private readonly IColorPointer _color = color ?? throw new ArgumentNullException(nameof(color));
    private readonly IStaticCustomizationTarget _target = target ?? throw new ArgumentNullException(nameof(target));

    /// <summary/>
    public TableObject Resolve(TableObject input)
    {
        if (input is null)
        {
            throw new ArgumentNullException(nameof(input));
        }

        var customization = new StaticCustomization<IColorPointer>(_target, _color);

        return
            input.Style.SecondaryBackground.Push(customization)
                .Pipe(input.Style.WithSecondaryBackground).Pipe(input.WithStaticStyle);
    }
}

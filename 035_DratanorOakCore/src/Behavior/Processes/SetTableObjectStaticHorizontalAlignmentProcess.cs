/*
 * Sets a static horizontal alignment for one target of a table object. Resolve builds a
 * StaticCustomization from the target and alignment, pushes it onto the style's
 * HorizontalAlignment, and pipes that through WithHorizontalAlignment and then WithStaticStyle.
 */
#region Using Directives

using System;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

#endregion

namespace Dratanor.Oak.Core.Behavior.Processes;

/// <summary/>
public sealed class SetTableObjectStaticHorizontalAlignmentProcess(
    HorizontalAlignment alignment,
    IStaticCustomizationTarget target)
    : IProcess<TableObject, TableObject>
{
    private readonly HorizontalAlignment _alignment = alignment;
    private readonly IStaticCustomizationTarget _target = target ?? throw new ArgumentNullException(nameof(target));

    /// <summary/>
    public TableObject Resolve(TableObject input)
    {
        // Checked before the pipeline reads input.Style, so a null input gives an
        // ArgumentNullException naming input.
        if (input is null)
        {
            throw new ArgumentNullException(nameof(input));
        }

        var customization = new StaticCustomization<HorizontalAlignment>(_target, _alignment);

        return
            input.Style.HorizontalAlignment.Push(customization)
                .Pipe(input.Style.WithHorizontalAlignment)
                .Pipe(input.WithStaticStyle);
    }
}

/*
 * Sets a table object's font colour for one styling target. It calls PushFontColor on the style
 * with the colour wrapped in ActualFontColorValue and stores the result through WithStaticStyle.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetTableObjectStaticFontColorProcess : IProcess<TableObject, TableObject>
{
    private readonly IColorPointer _fontColor;
    private readonly IStaticCustomizationTarget _target;

    public SetTableObjectStaticFontColorProcess(IColorPointer fontColor, IStaticCustomizationTarget target)
    {
        // A null colour or target is rejected at construction, so Resolve has no checks of its
        // own.
        _fontColor = fontColor ?? throw new ArgumentNullException(nameof(fontColor));
        _target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public TableObject Resolve(TableObject input) =>
        input.WithStaticStyle(input.Style.PushFontColor(_target, new ActualFontColorValue(_fontColor)));
}

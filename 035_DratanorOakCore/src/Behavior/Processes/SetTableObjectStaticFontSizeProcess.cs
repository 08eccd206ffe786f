/*
 * Sets a static font size for one customization target of a table object: the size is wrapped in
 * ActualFontSizeValue, pushed onto the current style, and the new style is handed to
 * WithStaticStyle.
 */
#region Using Directives

using System;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

#endregion

namespace Dratanor.Oak.Core.Behavior.Processes;

/// <summary/>
public sealed class SetTableObjectStaticFontSizeProcess(double fontSize, IStaticCustomizationTarget target)
    : IProcess<TableObject, TableObject>
{
    private readonly double _fontSize = fontSize;
    /// <summary>
    /// The target is checked for null at construction, so Resolve never works with a null one.
    /// </summary>
    private readonly IStaticCustomizationTarget _target = target ?? throw new ArgumentNullException(nameof(target));

    /// <summary/>
    public double FontSize => _fontSize;

    /// <summary/>
    public IStaticCustomizationTarget Target => _target;

    public TableObject Resolve(TableObject input) =>
        input.WithStaticStyle(input.Style.PushFontSize(_target, new ActualFontSizeValue(_fontSize)));
}

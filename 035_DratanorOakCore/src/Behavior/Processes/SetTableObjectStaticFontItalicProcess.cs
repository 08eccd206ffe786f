/*
 * Sets a static italic style on a table object: Resolve pushes the stored font style for one
 * customization target onto the current style through PushFontStyle, then installs the result with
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
public sealed class
    SetTableObjectStaticFontItalicProcess(FontStyle fontStyle, IStaticCustomizationTarget target) : IProcess<
    TableObject, TableObject> {
    private readonly FontStyle _fontStyle = fontStyle;
    /// <summary>
    /// A null target fails when the process is built, not later in Resolve.
    /// </summary>
    private readonly IStaticCustomizationTarget _target = target ?? throw new ArgumentNullException(nameof(target));

    public TableObject Resolve(TableObject input) =>
        input.WithStaticStyle(input.Style.PushFontStyle(_target, new ActualFontStyleValue(_fontStyle)));
}

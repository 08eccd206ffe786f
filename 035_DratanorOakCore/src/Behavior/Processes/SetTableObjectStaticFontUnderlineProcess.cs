/*
 * Turns static underlining on or off for one customization target of a table object: the flag
 * becomes an ActualFontUnderlineValue pushed onto the current style, and WithStaticStyle applies
 * the result.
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
public sealed class SetTableObjectStaticFontUnderlineProcess(bool isUnderline, IStaticCustomizationTarget target)
    : IProcess<TableObject, TableObject>
{
    private readonly bool _isUnderline = isUnderline;
    /// <summary>
    /// A null target is rejected when the process is constructed.
    /// </summary>
    private readonly IStaticCustomizationTarget _target = target ?? throw new ArgumentNullException(nameof(target));

    public TableObject Resolve(TableObject input) =>
        input.WithStaticStyle(input.Style.PushFontUnderline(_target, new ActualFontUnderlineValue(_isUnderline)));
}

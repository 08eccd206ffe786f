/*
 * Sets a static paragraph spacing for one target of a table object: the number is wrapped in
 * ActualParagraphSpacingValue, placed in a StaticCustomization, pushed onto ParagraphSpacing, and
 * piped through WithParagraphSpacing and WithStaticStyle.
 */
#region Using Directives

using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

#endregion

namespace Dratanor.Oak.Core.Behavior.Processes;

/// <summary/>
public sealed class SetTableObjectStaticParagraphSpacingProcess(
    double value,
    IStaticCustomizationTarget target)
    : IProcess<TableObject, TableObject>
{
    private readonly IStaticCustomizationTarget _target = target;
    private readonly double _value = value;

    /// <summary/>
    public TableObject Resolve(TableObject input)
    {
        var paragraphSpacing = new ActualParagraphSpacingValue(_value);

        // The customization is typed by IParagraphSpacingValue, so the pushed entry carries the
        // interface type rather than ActualParagraphSpacingValue.
        var customization = new StaticCustomization<IParagraphSpacingValue>(_target, paragraphSpacing);

        return
            input.Style.ParagraphSpacing.Push(customization)
                .Pipe(input.Style.WithParagraphSpacing)
                .Pipe(input.WithStaticStyle);
    }
}

/*
 * Sets the font size of one static target in an agenda master's style. Resolve passes the double
 * through unchanged, with no range check here, wrapped as an actual font size value pushed onto
 * the style.
 */
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class SetStaticFontSizeProcess(double fontSize, IStaticCustomizationTarget target) : IProcess<AgendaMasterResource, AgendaMasterResource>
{
    public double FontSize { get; } = fontSize;
    public IStaticCustomizationTarget Target { get; } = target;

    public AgendaMasterResource Resolve(AgendaMasterResource input) =>
        input.WithStaticStyle(input.Style.PushFontSize(Target, new ActualFontSizeValue(FontSize)));
}

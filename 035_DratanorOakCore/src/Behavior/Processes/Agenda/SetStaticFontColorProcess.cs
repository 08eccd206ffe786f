/*
 * Sets the font color of one static target in an agenda master's style. Resolve pushes the color,
 * wrapped as an actual font color value for that target, onto the style. It then returns what
 * WithStaticStyle gives for the resulting style.
 */
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class SetStaticFontColorProcess(IColorPointer fontColor, IStaticCustomizationTarget target) : IProcess<AgendaMasterResource, AgendaMasterResource>
{
    public IColorPointer FontColor { get; } = fontColor;
    public IStaticCustomizationTarget Target { get; } = target;

    public AgendaMasterResource Resolve(AgendaMasterResource input) =>
        input.WithStaticStyle(input.Style.PushFontColor(Target, new ActualFontColorValue(FontColor)));
}

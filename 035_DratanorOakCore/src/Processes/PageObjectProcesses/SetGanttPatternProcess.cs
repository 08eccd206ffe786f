/*
 * Sets the fill pattern of a Gantt object by pushing a pattern customization onto the style's
 * existing pattern under the given target, then returning a copy of the object carrying that
 * style.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttPatternProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttPatternProcess(IStaticCustomizationTarget target, IPattern pattern)
    {
        Target = target;
        Pattern = pattern;
    }
    public IPattern Pattern { get; }
    public IStaticCustomizationTarget Target { get; }
    public GanttObject Resolve(GanttObject input)
    {
        // Both the push and WithPattern are bound to input.Style, so the new style is derived from
        // the input's own style.
        return new StaticCustomization<IPattern>(Target,Pattern).
            Pipe(input.Style.Pattern.Push).
            Pipe(input.Style.WithPattern).
            Pipe(input.WithStyle);
    }
}

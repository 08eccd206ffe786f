/*
 * Turns label display on or off for a Gantt object by pushing a boolean customization onto the
 * current label visibility under the given target and returning a copy of the object carrying the
 * updated style.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttObjectLabelVisibilityProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttObjectLabelVisibilityProcess(IStaticCustomizationTarget target,bool visible)
    {
        Target = target;
        LabelVisibility = visible;
    }

    public bool LabelVisibility { get; }
    public IStaticCustomizationTarget Target { get; }
    public GanttObject Resolve(GanttObject input)
    {
        // A value of false is pushed like any other value, so it hides labels for the target.
        return new StaticCustomization<bool>(Target,LabelVisibility).
            Pipe(input.Style.LabelVisibility.Push).
            Pipe(input.Style.WithLabelVisibility).
            Pipe(input.WithStyle);
    }
}

/*
 * Sets a Gantt object's line thickness by pushing a numeric customization onto the style's
 * existing line thickness under the given target, then returning a copy of the object with that
 * style.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttObjectLineThicknessProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttObjectLineThicknessProcess(IStaticCustomizationTarget target,double lineThickness)
    {
        Target = target;
        LineThickness = lineThickness;
    }
    
    public double LineThickness { get; }
    public IStaticCustomizationTarget Target { get; }
    public GanttObject Resolve(GanttObject input)
    {
        // The thickness is passed through as given; Resolve itself does no range check.
        return new StaticCustomization<double>(Target,LineThickness).
            Pipe(input.Style.LineThickness.Push).
            Pipe(input.Style.WithLineThickness).
            Pipe(input.WithStyle);
    }
}

/*
 * Sets a Gantt object's border thickness by pushing one thickness customization onto the current
 * style under the given target.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttObjectBorderThicknessProcess : IProcess<GanttObject,GanttObject>
{
    private readonly IStaticCustomizationTarget _target;
    private readonly double _thickness;
    public SetGanttObjectBorderThicknessProcess(IStaticCustomizationTarget target, double thickness)
    {
        _target = target;
        _thickness = thickness;
    }
    public GanttObject Resolve(GanttObject input)
    {
        // The chain creates the customization, pushes it onto the existing border thickness value,
        // puts that into a new style and returns a copy of the object with it.
        return new StaticCustomization<double>(_target,_thickness).Pipe(input.Style.BorderThickness.Push).Pipe(input.Style.WithBorderThickness).Pipe(input.WithStyle);
    }
}

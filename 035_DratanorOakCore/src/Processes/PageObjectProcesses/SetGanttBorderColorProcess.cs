/*
 * Pushes a static border-color customization for the given target onto a Gantt object's style. The
 * result is a copy of the object carrying the updated style. Its structure is not touched.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttBorderColorProcess(IStaticCustomizationTarget target, IColorPointer colorPointer)
    : IProcess<GanttObject, GanttObject>
{
    private readonly IColorPointer _colorPointer = colorPointer;
    private readonly IStaticCustomizationTarget _target = target;

    public GanttObject Resolve(GanttObject input)
    {
        // The chain builds the customization, pushes it onto the existing border-color
        // customizations, and rebuilds the style with them. It then wraps that style back into the
        // object.
        return new StaticCustomization<IColorPointer>(_target, _colorPointer)
            .Pipe(input.Style.BorderColor.Push)
            .Pipe(input.Style.WithBorderColor)
            .Pipe(input.WithStyle);
    }
}

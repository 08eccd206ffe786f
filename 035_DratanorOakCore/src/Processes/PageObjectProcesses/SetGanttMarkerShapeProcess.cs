/*
 * Adds a marker-shape customization for one target to a Gantt object's style.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttMarkerShapeProcess(IStaticCustomizationTarget target, MarkerKind value) : IProcess<GanttObject, GanttObject>
{
    private readonly IStaticCustomizationTarget _target = target;
    private readonly MarkerKind _value = value;

    public GanttObject Resolve(GanttObject input)
    {
        // The customization goes through Push on the current marker-kind setting, then
        // WithMarkerKind on the style, then WithStyle on the object, which yields the updated
        // Gantt object.
        return new StaticCustomization<MarkerKind>(_target, _value)
            .Pipe(input.Style.MarkerKind.Push)
            .Pipe(input.Style.WithMarkerKind)
            .Pipe(input.WithStyle);
    }
}

/*
 * Adds a border line customization for one target to a Gantt object, storing it in the style's
 * LineDashStyle setting.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttObjectBorderStyleProcess(IStaticCustomizationTarget target, Line borderStyle) : IProcess<GanttObject, GanttObject>
{
    public Line BorderStyle { get; } = borderStyle;
    public IStaticCustomizationTarget Target { get; } = target;

    public GanttObject Resolve(GanttObject input)
    {
        // The customization goes through Push on the current LineDashStyle setting, then
        // WithLineDashStyle on the style, then WithStyle on the object.
        return new StaticCustomization<Line>(Target, BorderStyle)
            .Pipe(input.Style.LineDashStyle.Push)
            .Pipe(input.Style.WithLineDashStyle)
            .Pipe(input.WithStyle);
    }
}

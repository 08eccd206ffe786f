/*
 * Adds a fill-color customization for one target to a Gantt object's style.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttFillColorProcess(IStaticCustomizationTarget target, IColorPointer value) : IProcess<GanttObject, GanttObject>
{
    public IStaticCustomizationTarget Target { get; } = target;
    public IColorPointer Value { get; } = value;

    public GanttObject Resolve(GanttObject input)
    {
        // The customization goes through Push on the current fill-color setting, then
        // WithFillColor on the style, then WithStyle on the object, so the result carries the
        // updated style.
        return new StaticCustomization<IColorPointer>(Target, Value)
            .Pipe(input.Style.FillColor.Push)
            .Pipe(input.Style.WithFillColor)
            .Pipe(input.WithStyle);
    }
}

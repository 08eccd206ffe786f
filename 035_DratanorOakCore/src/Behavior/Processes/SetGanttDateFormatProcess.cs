/*
 * Adds a date-format customization for one styling target to a Gantt object's style, pushing it
 * onto the existing Format setting and writing it back through the style and then the object.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetGanttDateFormatProcess : IProcess<GanttObject, GanttObject>
{
    private readonly DateTimeInvariantFormat _format;
    private readonly IStaticCustomizationTarget _target;

    public SetGanttDateFormatProcess(DateTimeInvariantFormat format, IStaticCustomizationTarget target)
    {
        _format = format;
        _target = target;
    }

    public GanttObject Resolve(GanttObject input)
    {
        // No type guard is needed, because every GanttObject exposes a Style with a Format
        // setting.
        return new StaticCustomization<DateTimeInvariantFormat>(_target, _format)
               .Pipe(input.Style.Format.Push)
               .Pipe(input.Style.WithFormat)
               .Pipe(input.WithStyle);
    }
}

using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Fixes the axis start at the given date and marks it manual; the maximum keeps its own mode.
/// </summary>
public sealed class SetGanttDateAxisMinProcess(DateTime minValue) : IProcess<GanttObject, GanttObject>
{
    public DateTime MinValue { get; } = minValue;

    private DateAxisSettings ResolveDateAxisSettings(DateAxisSettings dateAxisSettings)
    {
        // The maximum is not compared here, so a minimum after the maximum is stored as given.
        return dateAxisSettings with { MinValue = ModableValue.Create(MinValue, AxisValueMode.Manual) };
    }

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        return structure with
        {
            DateAxisSettings = ResolveDateAxisSettings(structure.DateAxisSettings)
        };
    }

    public GanttObject Resolve(GanttObject input)
    {
        var newStructure = ResolveStructure(input.Structure);
        return input
            .WithStructure(newStructure);
    }
}

using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Fixes the axis end at the given date and marks it manual, so it no longer follows the data.
/// </summary>
public sealed class SetGanttDateAxisMaxProcess(DateTime maxValue) : IProcess<GanttObject, GanttObject>
{
    public DateTime MaxValue { get; } = maxValue;

    private DateAxisSettings ResolveDateAxisSettings(DateAxisSettings dateAxisSettings)
    {
        // The minimum is not compared here, so a maximum before the minimum is stored as given.
        return dateAxisSettings with { MaxValue = ModableValue.Create(MaxValue, AxisValueMode.Manual) };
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

using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Switches both ends of the date axis to automatic while keeping their stored values, so a later
/// switch back to manual can reuse them.
/// </summary>
public sealed class SetGanttDateAxisAutomaticProcess : IProcess<GanttObject, GanttObject>
{
    private DateAxisSettings ResolveDateAxisSettings(DateAxisSettings dateAxisSettings)
    {
        // Only the mode changes; the stored minimum and maximum dates are carried over.
        return dateAxisSettings with
        {
            MinValue = dateAxisSettings.MinValue.WithMode(AxisValueMode.Automatic),
            MaxValue = dateAxisSettings.MaxValue.WithMode(AxisValueMode.Automatic)
        };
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

/*
 * Adds one axis break to value axis settings and returns new settings.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;

public sealed class AddAxisBreakProcess(IAxisBreak axisBreak)
    : IProcess<ValueAxisSettings, ValueAxisSettings>
{
    public IAxisBreak AxisBreak { get; } = axisBreak;

    public ValueAxisSettings Resolve(ValueAxisSettings input)
    {
        var current = input.AxisBreakSetting.AxisBreaks;
        // If any break already exists, the input is returned as it is, so the settings never hold
        // more than one break here.
        if (!current.IsEmpty)
        {
            // NOTE: we currently don't support more than 1 axis break
            return input;
        }
        // The extended list is passed through WithAxisBreaks and then WithAxisBreakSetting to form
        // the result.
        return current.Add(AxisBreak)
            .Pipe(input.AxisBreakSetting.WithAxisBreaks)
            .Pipe(input.WithAxisBreakSetting);
    }
}

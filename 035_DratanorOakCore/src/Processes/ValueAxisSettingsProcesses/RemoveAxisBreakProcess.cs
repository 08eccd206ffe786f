/*
 * Removes the axis break that carries a given key from value axis settings.
 */
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;

public sealed class RemoveAxisBreakProcess(AxisBreakKey axisBreakKey)
    : IProcess<ValueAxisSettings, ValueAxisSettings>
{
    public AxisBreakKey AxisBreakKey { get; } = axisBreakKey;

    public ValueAxisSettings Resolve(ValueAxisSettings input)
    {
        // Only the first break with a matching key is found and removed, even when several share
        // the key.
        var axisBreak = input.AxisBreakSetting.AxisBreaks.FirstOrDefault(x => x.AxisBreakKey == AxisBreakKey);
        if (axisBreak is null)
        {
            // An unknown key leaves the settings unchanged.
            return input;
        }
        return input.AxisBreakSetting.AxisBreaks
            .Remove(axisBreak)
            .Pipe(input.AxisBreakSetting.WithAxisBreaks)
            .Pipe(input.WithAxisBreakSetting);
    }
}

/*
 * Changes the size ratio of the axis break that has a given key, or removes that break when the
 * ratio is 1 or more. Legacy breaks are converted to ratio breaks only when AxisBreak20 is set.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;

public sealed class SetAxisBreakProcess(AxisBreakKey axisBreakKey, double sizeRatio, bool axisBreak20)
    : IProcess<ValueAxisSettings, ValueAxisSettings>
{
    public bool AxisBreak20 { get; } = axisBreak20;
    public AxisBreakKey AxisBreakKey { get; } = axisBreakKey;
    public double SizeRatio { get; } = sizeRatio;

    /// <summary>
    /// A legacy break becomes a ratio break that keeps the same key, with 0 as its second argument.
    /// Legacy breaks without AxisBreak20, and any type not listed here, yield null.
    /// </summary>
    private IAxisBreak? ResolveType(IAxisBreak axisBreak)
    {
        return axisBreak switch
        {
            LegacyAxisBreak when AxisBreak20 => new RatioAxisBreak(axisBreak.AxisBreakKey, 0, SizeRatio),
            LegacyAxisBreak => null,
            RatioAxisBreak ratioAxisBreak => ratioAxisBreak.WithSizeRatio(SizeRatio),
            _ => null
        };
    }

    public ValueAxisSettings Resolve(ValueAxisSettings input)
    {
        var axisBreak = input.AxisBreakSetting.AxisBreaks.FirstOrDefault(o => o.AxisBreakKey == AxisBreakKey);
        if (axisBreak is null)
        {
            // A key with no match leaves the settings unchanged.
            return input;
        }
        // A ratio of 1.0 or more removes the break instead of resizing it. For example, 1.0
        // removes the break and 0.5 updates its ratio.
        if (SizeRatio >= 1)
        {
            return input.AxisBreakSetting
                .WithAxisBreaks(input.AxisBreakSetting.AxisBreaks.Remove(axisBreak))
                .Pipe(input.WithAxisBreakSetting);
        }
        var resolved = ResolveType(axisBreak);
        // A null result means the break type cannot take a ratio, so the settings stay as they
        // are.
        if (resolved is null)
        {
            return input;
        }

        // Replace puts the resolved break where the old one was.
        return input.AxisBreakSetting
            .WithAxisBreaks(input.AxisBreakSetting.AxisBreaks.Replace(axisBreak, resolved))
            .Pipe(input.WithAxisBreakSetting);
    }
}

/*
 * Sets the clipping line color on value axis settings to a fixed color pointer and returns new
 * settings.
 */
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;

public sealed class SetClippingLineColorProcess(IColorPointer color)
    : IProcess<ValueAxisSettings, ValueAxisSettings>
{
    public IColorPointer Color { get; } = color;

    public ValueAxisSettings Resolve(ValueAxisSettings input)
    {
        return input.WithClippingLineColor(Color);
    }
}

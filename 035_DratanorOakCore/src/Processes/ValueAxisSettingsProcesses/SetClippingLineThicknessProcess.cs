/*
 * Sets the clipping line thickness on value axis settings to a fixed value and returns new
 * settings.
 */
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;

public sealed class SetClippingLineThicknessProcess(double lineThickness)
    : IProcess<ValueAxisSettings, ValueAxisSettings>
{
    public double LineThickness { get; } = lineThickness;

    public ValueAxisSettings Resolve(ValueAxisSettings input)
    {
        return input.WithClippingLineThickness(LineThickness);
    }
}

/*
 * Sets the value axis line thickness from a ModableValue and returns new settings.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;

public sealed class SetValueAxisLineThicknessProcess(ModableValue<double> thickness)
    : IProcess<ValueAxisSettings, ValueAxisSettings>
{
    private readonly ModableValue<double> _thickness = thickness;

    public ValueAxisSettings Resolve(ValueAxisSettings input)
    {
        return input.WithLineThickness(_thickness);
    }
}

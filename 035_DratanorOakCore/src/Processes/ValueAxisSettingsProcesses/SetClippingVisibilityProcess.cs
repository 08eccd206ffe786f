/*
 * Sets the clipping visibility mode on value axis settings through WithClipping and returns new
 * settings.
 */
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;

public sealed class SetClippingVisibilityProcess(ClippingVisibility visibility)
    : IProcess<ValueAxisSettings, ValueAxisSettings>
{
    public ClippingVisibility Visibility { get; } = visibility;

    public ValueAxisSettings Resolve(ValueAxisSettings input)
    {
        return input.WithClipping(Visibility);
    }
}

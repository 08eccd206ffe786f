/*
 * Sets the clipping line type on value axis settings by key and returns new settings.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;

public sealed class SetClippingLineTypeProcess(Key lineTypeKey)
    : IProcess<ValueAxisSettings, ValueAxisSettings>
{
    public Key LineTypeKey { get; } = lineTypeKey;

    public ValueAxisSettings Resolve(ValueAxisSettings input)
    {
        return input.WithClippingLineType(LineTypeKey);
    }
}

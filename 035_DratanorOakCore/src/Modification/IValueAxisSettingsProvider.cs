/*
 * Exposes value-axis settings and returns a modifier built with the given settings.
 */
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.Core.Modification
{
    public interface IValueAxisSettingsProvider
    {
        ValueAxisSettings ValueAxisSettings { get; }

        IModifier WithValueAxisSettings(ValueAxisSettings valueAxisSettings);
    }
}

/*
 * Returns the given number-format provider as its WithNumberFormatSettings gives it for the
 * settings container captured at construction, so each instance of this process applies one fixed
 * set of settings.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes.ModifierProcesses;

public sealed class ChangeModifierNumberFormatProviderProcess(NumberFormatSettingsContainer settings)
	: IProcess<INumberFormatProvider, INumberFormatProvider>
{
	private readonly NumberFormatSettingsContainer _settings = settings;

	public INumberFormatProvider Resolve(INumberFormatProvider modifier)
	{
		return modifier.WithNumberFormatSettings(_settings);
	}
}

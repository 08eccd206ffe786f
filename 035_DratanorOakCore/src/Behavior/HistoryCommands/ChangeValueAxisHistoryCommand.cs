/*
 * Immutable request holding the value axis settings to apply; the constructor does no null check.
 */
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class ChangeValueAxisHistoryCommand
	{
		public ChangeValueAxisHistoryCommand(ValueAxisSettings valueAxisSettings)
		{
			ValueAxisSettings = valueAxisSettings;
		}

		public ValueAxisSettings ValueAxisSettings { get; }
	}
}

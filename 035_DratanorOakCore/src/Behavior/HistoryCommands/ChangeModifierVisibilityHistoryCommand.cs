/*
 * Immutable request holding the set of modifier keys to change and the single visibility value to
 * apply to every one of them.
 */
using Dratanor.Oak.Core.Modification;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class ChangeModifierVisibilityHistoryCommand
	{
		public ChangeModifierVisibilityHistoryCommand(ImmutableHashSet<ModifierKey> modifierKeys, bool setVisible)
		{
			ModifierKeys = modifierKeys;
			SetVisible = setVisible;
		}

		public ImmutableHashSet<ModifierKey> ModifierKeys { get; }
		public bool SetVisible { get; }
	}
}

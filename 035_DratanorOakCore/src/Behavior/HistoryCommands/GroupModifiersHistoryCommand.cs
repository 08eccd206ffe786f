using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	/// <summary>
	/// Carries the page object and the set of modifier keys to gather into one new group.
	/// </summary>
	public sealed class GroupModifiersHistoryCommand
	{
		/// <summary>
		/// This constructor is only meant to be used after the user has multiselected modifiers in the Stylesheet
		/// So the "ModifierKey" should be a collection of the top-level modifiers selected
		/// </summary>
		public GroupModifiersHistoryCommand(PageObjectKey pageObjectKey, ImmutableHashSet<ModifierKey> modifierKeys)
		{
			PageObjectKey = pageObjectKey;
			ModifierKeys = modifierKeys;
		}

		public ImmutableHashSet<ModifierKey> ModifierKeys { get; }
		public PageObjectKey PageObjectKey { get; }
	}
}

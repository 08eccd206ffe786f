/*
 * Carries what the exclude handler needs: the target page object, the key of the modifier that
 * receives the filters, and the suggestion whose exclude templates become those filters.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class ExcludeFilterHistoryCommand
	{
		public ExcludeFilterHistoryCommand(
			PageObjectKey pageObjectKey, ModifierKey modifierKey, FilterSuggestion filterSuggestion)
		{
			FilterSuggestion = filterSuggestion;
			ModifierKey = modifierKey;
			PageObjectKey = pageObjectKey;
		}

		public FilterSuggestion FilterSuggestion { get; }
		public ModifierKey ModifierKey { get; }
		public PageObjectKey PageObjectKey { get; }
	}
}

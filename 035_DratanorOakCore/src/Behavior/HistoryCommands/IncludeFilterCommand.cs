/*
 * Adds inclusion filters from a filter suggestion to one modifier on one page object. It mirrors
 * the exclusion handler but uses the suggestion's include templates and the modifier's Include
 * call. The templates are cloned through the injected cloner. A project visitor then enters only
 * the page object whose key matches and changes only the modifier whose core key matches.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class IncludeFilterCommand
	{
		public IncludeFilterCommand(PageObjectKey pageObjectKey, ModifierKey modifierKey, FilterSuggestion filterSuggestion)
		{
			FilterSuggestion = filterSuggestion;
			ModifierKey = modifierKey;
			PageObjectKey = pageObjectKey;
		}

		public FilterSuggestion FilterSuggestion { get; }

		public ModifierKey ModifierKey { get; }

		public PageObjectKey PageObjectKey { get; }
	}

	[TrackMetric("dd6c4f62-9ad2-4204-9c1b-40f1968e6d60")]
	[VisualizeProgress]
	public sealed class IncludeFilterCommandHandler : ICommandHandler<IncludeFilterCommand, ICommandContext>
	{
		private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;

		public IncludeFilterCommandHandler(IUniqueCloner<ImmutableArray<IFilter>> cloner)
		{
			// The cloner is required, so null is rejected when the handler is built.
			_uniqueCloner = cloner ?? throw new ArgumentNullException(nameof(cloner));
		}

		public void Execute(IncludeFilterCommand command, ICommandContext ctx)
		{
			// The include templates are cloned afresh on every execution before they reach the
			// modifier.
			var filterTemplates = _uniqueCloner.Clone(command.FilterSuggestion.IncludeTemplates);
			ctx.Run(new Process(command.PageObjectKey, command.ModifierKey, filterTemplates));
		}

		private class Process : ProjectVisitorProcess
		{
			private readonly ImmutableArray<IFilter> _filters;

			private readonly ModifierKey _modifierKey;

			private readonly PageObjectKey _pageObjectKey;

			public Process(PageObjectKey pageObjectKey, ModifierKey modifierKey, ImmutableArray<IFilter> filters)
			{
				_pageObjectKey = pageObjectKey;
				_modifierKey = modifierKey;
				_filters = filters;
			}

			protected override IModifier VisitModifier(IModifier modifier)
			{
				// A match is decided by the key on the modifier's core, and every other modifier
				// is returned unchanged. Both kinds still go through the base visit.
				if (modifier.ModifierCore.Key == _modifierKey)
				{
					modifier = modifier.Include(_filters);
				}

				return base.VisitModifier(modifier);
			}

			protected override IPageObject VisitPageObject(IPageObject pageObject)
			{
				if (pageObject.Key != _pageObjectKey)
				{
					// Returning early skips the contents of every other page object, so modifiers
					// there keep their filters even if their key matches.
					return pageObject;
				}

				return base.VisitPageObject(pageObject);
			}
		}
	}
}

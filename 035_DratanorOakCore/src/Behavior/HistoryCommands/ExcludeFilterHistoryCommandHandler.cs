/*
 * Adds exclude filters to one modifier on one page object. Execute turns the suggestion's exclude
 * templates into filters through DeepUnique.Filters, then runs a visitor Process over the project.
 * VisitPageObject passes only the target page object on to the base visitor, and VisitModifier
 * applies Exclude to the modifier whose core key matches.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class ExcludeFilterHistoryCommandHandler : IHistoryCommandHandler<ExcludeFilterHistoryCommand>
	{
		public void Execute(ExcludeFilterHistoryCommand command, IHistoryCommandContext ctx)
		{
			// The filters are built once here, so the visitor applies one fixed array to the
			// matching modifier.
			ImmutableArray<IFilter> excludeFilters = DeepUnique.Filters(command.FilterSuggestion.ExcludeTemplates);
			ctx.Run(new Process(command.PageObjectKey, command.ModifierKey, excludeFilters));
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
				if (modifier.ModifierCore.Key == _modifierKey)
					modifier = modifier.Exclude(_filters);

				// The base visit still runs on the changed modifier, so the visitor carries on
				// past it.
				return base.VisitModifier(modifier);
			}

			protected override IPageObject VisitPageObject(IPageObject pageObject)
			{
				// Other page objects are returned untouched, without being visited further.
				if (pageObject.Key != _pageObjectKey)
					return pageObject;

				return base.VisitPageObject(pageObject);
			}
		}
	}
}

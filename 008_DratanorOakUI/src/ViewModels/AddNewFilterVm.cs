/*
 * Abstract quick-find list of filter suggestions for adding a filter to one modifier of a
 * modifiable page object. Subclasses decide what executing an item does through the abstract
 * OnExecuted overload that takes the page object key, modifier key and suggestion. Items come from
 * a lazy iterator over the pipeline's last result and are materialized with ToArray in the
 * base-constructor call. Hover and selection highlights are restricted to the modifier's active
 * filter domain, which the constructor resolves once.
 */
using System;
using System.Collections.Immutable;
using System.Linq;

using Dratanor.Library.Serializable;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.UI.Behaviors;
using System.Collections.Generic;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.ViewModels
{
	public abstract class AddNewFilterVM : SimpleQuickFindContainerVM
	{
		private readonly DocumentUtilityHub _documentUtilityHub;
		private readonly FilterDomain _filterDomain;
		private readonly ModifierKey _modifierKey;
		private readonly PageObjectKey _pageObjectKey;
		private readonly IPageObject _pageObject;
		private readonly IUIManager _uiManager;

		/// <summary>
		/// ToArray forces the iterator to run once, here, against the pipeline's current last
		/// result.
		/// </summary>
		public AddNewFilterVM(IUIManager uiManager, DocumentUtilityHub documentUtilityHub, IModifiablePageObject pageObject, ModifierKey modifierKey, InclusionType inclusionType)
			: base(AddNewFilterVM.CreateItems(uiManager, pageObject.Key, inclusionType, modifierKey).ToArray(), uiManager, "Select filter", false)
		{
			this._uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
			this._documentUtilityHub = documentUtilityHub ?? throw new ArgumentNullException(nameof(documentUtilityHub));
			this._pageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
			this._pageObjectKey = pageObject.Key;
			this._modifierKey = modifierKey;

			// If the modifier key is not found on the page object, highlights fall back to
			// FilterDomain.Viewing.
			if (pageObject.Modifiers.TryGetByKey(modifierKey, out var modifier))
				this._filterDomain = modifier.ModifierCore.ActiveDomains;
			else
				this._filterDomain = FilterDomain.Viewing;
		}

		private static IQuickFindItem CreateItem(FilterSuggestion filterSuggestion)
		{
			return new QuickFindItem(filterSuggestion, filterSuggestion.Name, filterSuggestion.Icon, filterSuggestion.Category);
		}

		/// <summary>
		/// Yields nothing when the page object is missing or its result is not modifiable. The
		/// suggestor also receives the page object result, and the circular-reference check is made
		/// against the target modifier key.
		/// </summary>
		private static IEnumerable<IQuickFindItem> CreateItems(IUIManager uiManager, PageObjectKey pageObjectKey, InclusionType inclusionType, ModifierKey modifierKey)
		{
			Maybe<IPageObjectResult> maybe = uiManager.Session.Pipeline.LastResult.FindPageObjectResult(pageObjectKey);
			if (maybe.HasValue)
			{
				IPageObjectResult pageObjectResult = maybe.Value;

				if (pageObjectResult is IModifiablePageObjectResult tableObjectResult)
				{
					var filterSuggestions = uiManager.FilterSuggestor.SuggestFilters(inclusionType, maybe.Value);
					foreach (var filterSuggestion in filterSuggestions)
					{
						if (
							!filterSuggestion.IsSystemOwned &&
							!filterSuggestion.WillLeadToCircularReference((IModifiablePageObject)tableObjectResult.PageObject, modifierKey))
							yield return CreateItem(filterSuggestion);
					}
				}
			}
		}

		private void HighlightFilter(FilterSuggestion filterSuggestion)
		{
			// The suggestion's selector is wrapped in an AllSelector together with a
			// FilterDomainSelector for the resolved domain.
			ISyntaxNodeSelector backgroundSelector = Filter.CombineToSelectors(filterSuggestion.IncludeTemplates, filterSuggestion.ExcludeTemplates);
			AllSelector allSelector = new AllSelector(new FilterDomainSelector(this._filterDomain), backgroundSelector);
			this._uiManager.HighlightPipeline.Push(PageHighlight.Highlight(new SelectorHighlight(allSelector, this._pageObject.Key)));
		}

		protected override void OnClose()
		{
			this._uiManager.HighlightPipeline.Push(PageHighlight.Empty);
		}

		protected override void OnExecuted(IQuickFindItem item)
		{
			// Unlike the tag variant, an unknown item type is ignored here instead of throwing.
			if (!(item is QuickFindItem quickFindItem))
				return;

			this.OnExecuted(this._pageObjectKey, this._modifierKey, quickFindItem.FilterSuggestion);
		}

		protected override void OnMouseEnter(IQuickFindItem item)
		{
			if (!(item is QuickFindItem quickFindItem))
				return;

			FilterSuggestion filterSuggestion = quickFindItem.FilterSuggestion;
			this.HighlightFilter(filterSuggestion);
		}

		protected override void OnMouseLeave(IQuickFindItem value)
		{
			this._uiManager.HighlightPipeline.Push(PageHighlight.Empty);
		}

		protected override void OnSelected(IQuickFindItem item)
		{
			if (!(item is QuickFindItem quickFindItem))
				return;

			FilterSuggestion filterSuggestion = quickFindItem.FilterSuggestion;
			this.HighlightFilter(filterSuggestion);
		}

		/// <summary>
		/// Called with the key and modifier captured at construction and the chosen suggestion, and
		/// implemented by subclasses to apply the filter.
		/// </summary>
		protected abstract void OnExecuted(PageObjectKey pageObjectKey, ModifierKey modifierKey, FilterSuggestion filterSuggestion);

		/// <summary>
		/// Holds the suggestion for the handlers above. Name and category must not be null, and
		/// Keywords are built from the name only.
		/// </summary>
		private class QuickFindItem : IQuickFindItem
		{
			public QuickFindItem(FilterSuggestion filterSuggestion, string name, Library.Meta.AbstractIcons icon, string category)
			{
				this.FilterSuggestion = filterSuggestion ?? throw new ArgumentNullException(nameof(filterSuggestion));
				this.Name = name ?? throw new ArgumentNullException(nameof(name));
				this.Icon = icon;
				this.Category = category ?? throw new ArgumentNullException(nameof(category));
				this.Keywords = new Keywords(this.Name, ImmutableArray<string>.Empty);
			}

			public string Category { get; }
			public FilterSuggestion FilterSuggestion { get; }
			public Library.Meta.AbstractIcons Icon { get; }
			public Keywords Keywords { get; }
			public string Name { get; }
		}
	}
}

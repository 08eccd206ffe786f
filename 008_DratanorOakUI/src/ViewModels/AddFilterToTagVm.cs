/*
 * Shows a quick-find list of filter suggestions that can be added to one tag's include or exclude
 * set on a table page object. The items are built by a static method inside the base-constructor
 * call from the session pipeline's last result. Only a table result yields suggestions, and
 * system-owned suggestions and those that would create a circular reference are dropped. Hovering
 * or selecting an item highlights the nodes its templates select, while leaving or closing pushes
 * an empty highlight. Executing an item builds a new tag collection and applies it through the
 * session's history command processor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

using Dratanor.Library.Serializable;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.UI.Behaviors;



namespace Dratanor.Oak.UI.ViewModels
{
	public sealed class AddFilterToTagVM : SimpleQuickFindContainerVM
	{
		private readonly InclusionType _inclusionType;
		private readonly PageObjectKey _pageObjectKey;
		private readonly TagKey _tagKey;
		private readonly IUIManager _uiManager;

		/// <summary>
		/// CreateItems must be static because it runs in the base initializer, before this
		/// constructor's body assigns any field.
		/// </summary>
		public AddFilterToTagVM(TagKey tagKey, PageObjectKey pageObjectKey, IUIManager uiManager, InclusionType inclusionType)
			: base(AddFilterToTagVM.CreateItems(tagKey, pageObjectKey, uiManager, inclusionType), uiManager, "Select filter", false)
		{
			if (uiManager == null)
				throw new ArgumentNullException(nameof(uiManager));

			this._uiManager = uiManager;
			this._pageObjectKey = pageObjectKey;
			this._inclusionType = inclusionType;
			this._tagKey = tagKey;
		}

		private static IQuickFindItem CreateItem(FilterSuggestion filterSuggestion)
		{
			return new QuickFindItem(filterSuggestion, filterSuggestion.Name, filterSuggestion.Icon, filterSuggestion.Category);
		}

		/// <summary>
		/// Returns an empty array when the page object is absent from the last result or is not a
		/// TableObjectResult.
		/// </summary>
		private static IQuickFindItem[] CreateItems(TagKey tagKey, PageObjectKey pageObjectKey, IUIManager uiManager, InclusionType inclusionType)
		{
			Maybe<IPageObjectResult> maybe = uiManager.Session.Pipeline.LastResult.FindPageObjectResult(pageObjectKey);

			List<IQuickFindItem> availableFilters = new List<IQuickFindItem>();
			if (maybe.HasValue)
			{
				IPageObjectResult pageObjectResult = maybe.Value;

				if (pageObjectResult is TableObjectResult tableObjectResult)
				{
					var filterSuggestions = uiManager.FilterSuggestor.SuggestFilters(inclusionType);
					foreach (var filterSuggestion in filterSuggestions)
					{
						// Example: with three suggestions, where one is system-owned and one would
						// reference the tag from within itself, only one item is offered.
						if (!filterSuggestion.IsSystemOwned && !filterSuggestion.WillLeadToCircularReference(tableObjectResult.TableObject, tagKey))
							availableFilters.Add(CreateItem(filterSuggestion));
					}
				}
			}

			return availableFilters.ToArray();
		}

		private void HighlightFilter(FilterSuggestion filterSuggestion)
		{
			// Include and exclude templates are combined into one selector, and the highlight is
			// scoped to this page object's key.
			ISyntaxNodeSelector selector = Filter.CombineToSelectors(filterSuggestion.IncludeTemplates, filterSuggestion.ExcludeTemplates);
			this._uiManager.HighlightPipeline.Push(PageHighlight.Highlight(new SelectorHighlight(selector, this._pageObjectKey)));
		}

		protected override void OnClose()
		{
			this._uiManager.HighlightPipeline.Push(PageHighlight.Empty);
		}

		protected override void OnExecuted(IQuickFindItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			// Only items created by this class carry a FilterSuggestion, so any other item type is
			// rejected with an exception.
			if (!(item is QuickFindItem quickFindItem))
				throw new NotSupportedException($"Unsupported quick find item. Expected: [{typeof(QuickFindItem)}]. Actual: [{item.GetType()}]");

			// Uses the page object's latest result at execution time. A missing or non-modifiable
			// result makes execution a silent no-op.
			var result =
				this._uiManager.Session.ManagerHub
					.GetUtilities(this._pageObjectKey)
					.ResultProvider.LastResult;

			if (result == null)
				return;

			if (!(result.PageObject is IModifiablePageObject pageObject))
				return;

			// IncludeAll adds the suggestion's include templates to the tag's include side, and
			// ExcludeAll adds its exclude templates to the exclude side. In both cases the
			// templates pass through DeepUnique.Filters first, and any other mode throws.
			TagCollection tagCollection;
			switch (this._inclusionType)
			{
				case InclusionType.IncludeAll:
					tagCollection = pageObject.TagCollection.AddToInclude(this._tagKey, DeepUnique.Filters(quickFindItem.FilterSuggestion.IncludeTemplates));
					break;
				case InclusionType.ExcludeAll:
					tagCollection = pageObject.TagCollection.AddToExclude(this._tagKey, DeepUnique.Filters(quickFindItem.FilterSuggestion.ExcludeTemplates));
					break;
				default:
					throw new NotImplementedException("Mode is not implemented.");
			}

			// The new collection is not written to the page object directly but applied as a
			// history command through the session processor.
			var historyCommand = new SetTableObjectTagCollectionHistoryCommand(this._pageObjectKey, tagCollection);
			var historyCommandHandler = new SetTableObjectTagCollectionHistoryCommandHandler();

			this._uiManager.Session.HistoryCommandProcessor.Execute(historyCommandHandler, historyCommand);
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
		/// Wraps a suggestion so the mouse and execute handlers can get it back. Name and category
		/// are required, while the icon is not checked. Keywords are built from the name alone.
		/// </summary>
		private sealed class QuickFindItem : IQuickFindItem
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

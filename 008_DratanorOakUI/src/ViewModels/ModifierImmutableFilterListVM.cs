/*
 * Edits a list of filters that is held as an immutable array and shown as bindable reference view
 * models. The array is mirrored into an observable input collection. A proxy collection maps each
 * filter to a reference view model through the factory, and a WPF collection wraps the proxy for
 * binding. A reference view model's remove action rebuilds the array and pushes it out through
 * SetValueCommand. New values come back in through UpdateValue, which resets both the array and
 * the input. View models that leave the proxy are disposed by the collection-change handler.
 */
namespace Dratanor.Oak.UI.ViewModels
{
	using Dratanor.Events;
	using Dratanor.Foundation;
	using Dratanor.Library.Collections;
	using Dratanor.Library.MVVM;
	using Dratanor.Library.Serializable.Collections;
	using Dratanor.Oak.Core.Behavior;
	using Dratanor.Oak.Core.Content;
	using Dratanor.Oak.Core.DocumentModel;
	using Dratanor.Oak.Core.Filtering;
	using Dratanor.Oak.Core.Processes;
	using Dratanor.Oak.Core.Processes.Highlighting;
	using Dratanor.Oak.UI.Adapters;
	using System;
	using System.Collections.Generic;
	using System.Collections.Immutable;
	using System.Linq;
	using System.Windows.Input;

	/// <summary>
	/// The <see cref="IFilter"/> collection editor for analysis members.
	/// </summary>
	public abstract class ModifierImmutableFilterListVM :
		ViewModelBase,
		IPropertyEditVM<ImmutableArray<IFilter>>
	{
		/// <summary>
		/// The source the proxy watches; its contents decide which reference view models exist and
		/// what IsEmpty reports.
		/// </summary>
		private readonly ImmutableObservableCollection<IFilter> _filtersInput;
		private readonly Dratanor.UI.Collections.WpfObservableCollection<IFilterReferenceVM> _filters;

		private readonly IHighlightPipeline _highlightPipeline;
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

		private readonly IPageObject _pageObject;
		private readonly IProjectPipeline _projectPipeline;
		private EventListener _listener;
		/// <summary>
		/// The current value that RemoveFilter edits and SetValueCommand sends out.
		/// </summary>
		private ImmutableArray<IFilter> _filtersImmutable;

		/// <summary>
		/// Initializes a new instance of the <see cref="ModifierImmutableFilterListVM" /> class.
		/// </summary>
		public ModifierImmutableFilterListVM(IProjectPipeline projectPipeline, IPageObject pageObject, ImmutableArray<IFilter> filters, IStatefulCommandHandler addCommand, IHighlightPipeline highlightPipeline)
		{
			this._projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
			this._pageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
			this._filtersImmutable = filters;
			this._highlightPipeline = highlightPipeline ?? throw new ArgumentNullException(nameof(highlightPipeline));

			this._filtersInput = new ImmutableObservableCollection<IFilter>();



			// The proxy is built on the still empty input before UpdateItems fills it, so the
			// initial filters pass through the same mapping path as later updates.
			ProxyCollection<IFilter, IFilterReferenceVM> proxyCollection = new ProxyCollection<IFilter, IFilterReferenceVM>(_filtersInput, CreateViewModel);
			this._filters = new Dratanor.UI.Collections.WpfObservableCollection<IFilterReferenceVM>(proxyCollection);

			this._filtersInput.UpdateItems(filters);

			// Listens for removals so the reference view models that drop out of the proxy get
			// disposed.
			this._listener.SubscribeWeak<IReadOnlyObservableCollection<IFilterReferenceVM>, NotifyCollectionChangedEventArgs<IFilterReferenceVM>>(proxyCollection.CollectionChanged, this.OnCollectionChanged);

			this.AddCommand = new StatefulCommandAdapter(addCommand);
		}

		/// <inheritdoc />
		public ICommand AddCommand { get; }

		public abstract string ActionTooltip { get; }

		public abstract string AutomationId { get; }

		public Dratanor.UI.Collections.WpfObservableCollection<IFilterReferenceVM> Filters => this._filters;

		public abstract string EmptyPlaceholder { get; }

		/// <inheritdoc />
		public bool IsEmpty => this._filtersInput.Count == 0;

		public abstract string Label { get; }

		/// <summary>
		/// Set from outside; while it is null, a removal changes only the local array.
		/// </summary>
		public ICommand SetValueCommand { get; set; }

		/// <summary>
		/// creates a proxy <see cref="IFilterReferenceVM"/> for a member path
		/// </summary>
		private IFilterReferenceVM CreateViewModel(IFilter filter)
		{
			// Each reference view model gets RemoveFilter as its callback, so its own remove
			// action routes back into this list.
			return FilterReferenceVMFactory
				.CreateVM(filter, this._pageObject.Key, this._projectPipeline, this._highlightPipeline, this.RemoveFilter);
		}

		/// <summary>
		/// disposes the proxy viewmodels
		/// </summary>
		private void OnCollectionChanged(IReadOnlyObservableCollection<IFilterReferenceVM> sender, NotifyCollectionChangedEventArgs<IFilterReferenceVM> args)
		{
			// Only removed items need handling; the null-conditional tolerates null entries.
			foreach (var item in args.OldItems)
			{
				item?.Dispose();
			}
		}

		/// <summary>
		/// removes a filter reference from the collection
		/// </summary>
		private void RemoveFilter(IFilter filter)
		{
			// ImmutableArray.Remove drops the first equal element, so [A, B, A] minus A gives [B,
			// A]; a filter that is not found leaves the array unchanged.
			this._filtersImmutable = this._filtersImmutable.Remove(filter);

			// The input collection is left alone here, so the shown list changes only once the new
			// value comes back through UpdateValue.
			this.SetValueCommand?.Execute(this._filtersImmutable);
			this.OnPropertyChanged(nameof(this.IsEmpty));
		}

		/// <inheritdoc />
		public void Dispose()
		{
			// The flag is swapped to true atomically; when it was already true, a repeat call
			// returns without doing anything.
			if (this._isDisposed.CompareExchangeTo(true) == true)
			{
				return;
			}

			// Emptying the input removes every proxy view model, and the collection-change handler
			// then disposes each of them.
			this._filtersInput.UpdateItems(Enumerable.Empty<IFilter>());
		}

		/// <inheritdoc />
		public void UpdateValue(ImmutableArray<IFilter> filters)
		{
			// The array and the input are reset together so that RemoveFilter works on the same
			// list that is displayed.
			this._filtersImmutable = filters;

			this._filtersInput.UpdateItems(filters);
			this.OnPropertyChanged(nameof(this.IsEmpty));
		}
	}

}

/*
 * Presents the series of one chart page object as a live, ordered list of row view models, and
 * turns drag-and-drop reordering and a transpose action into baked document commands. Set must run
 * first: it stores the page-object key and subscribes to the chart's result stream. Each emitted
 * series set is diffed by series key, so surviving rows are updated in place, then sorted by index
 * and bound to Series. Set also builds an environment trigger from deselection and removal of the
 * page object. Drop and the transpose command both look up the current chart result by the stored
 * key and return early if there is none.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using DynamicData;
using DynamicData.Binding;
using Grunt.Chromatics;
using GongSolutions.Wpf.DragDrop;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;



namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
	public sealed class ChartDataSeriesEditorVM : ViewModelBase, IInjectableViewModel, IViewableWithMetaData, IDropTarget, IDragSource, IEnvironmentTriggerProvider
	{
		readonly IStatefulCommandHandlerContainer _commands;
		readonly IResultInspector _resultInspector;
		/// <summary>
		/// Holds the current binding subscription together with the environment trigger; giving it
		/// a new Disposable in Set disposes the previous pair, and Dispose releases the last one.
		/// </summary>
		readonly SerialDisposable _subscription = new SerialDisposable();
		readonly ISelectionPipeline _selectionPipeline;
		EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
		/// <summary>
		/// Null until Set runs, and Drop and the transpose command return early while it is null.
		/// </summary>
		PageObjectKey? _pageObjectKey;
		/// <summary>
		/// Filled by Bind inside Set, so Series is null before the first Set.
		/// </summary>
		ReadOnlyObservableCollection<ChartDataSeryEditorVM> _series;

		public ChartDataSeriesEditorVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline)
		{
			_resultInspector = resultInspector;
			_commands = commands;
			_selectionPipeline = selectionPipeline;
			TransposeCommand = new RelayCommand(OnTransposeCommand);
		}

		public IEnvironmentTrigger EnvironmentTrigger { get; private set; }

		public IUIMetaData MetaData => new ManualMetaData("Chart series", Dratanor.Library.Meta.AbstractIcons.Chart);

		public ReadOnlyObservableCollection<ChartDataSeryEditorVM> Series => _series;

		public ICommand TransposeCommand { get; }

		public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

		/// <summary>
		/// Builds the row data for one series: its position in the plot definition's series list, a
		/// result wrapper, a fill colour and the first plot definition with its chart direction;
		/// First expects at least one plot definition.
		/// </summary>
		ChartDataSeryData CreateData(SeriesDefinition s, int seriesIndex, ChartObjectResult x)
		{
			SeriesResult seriesResult = new SeriesResult(s, s.SeriesName.Value);
			System.Windows.Media.Color color = GetColor(x, s.Key);
			PlotDefinitionResult pd = x.PlotDefinitions.First();
			return new ChartDataSeryData(seriesIndex, seriesResult, pd, color, pd.PlotDefinition.ChartDirection);
		}

		/// <summary>
		/// Takes the first syntax path matched by a selector for this series key and resolves the
		/// fill property there, converted to a WPF colour; with no matching path the row shows
		/// Transparent.
		/// </summary>
		System.Windows.Media.Color GetColor(ChartObjectResult cor, SeriesKey seriesKey)
		{
			ISyntaxNodePath path = cor.Package.FindBySelector(new SpesificSeriesSelector(seriesKey)).FirstOrDefault();
			if (path == null)
				return System.Windows.Media.Colors.Transparent;

			return cor.Package.ResolveValue<global::Grunt.Chromatics.Color, FillProperty>(path).ToWpf();
		}

		void OnTransposeCommand()
		{
			if (!_pageObjectKey.HasValue)
				return;

			var cor = _resultInspector.FindPageObjectResult<ChartObjectResult>(_pageObjectKey.Value);
			if (cor == null)
				return;

			// Flips the series direction: Row becomes Column, and any other value becomes Row.
			var direction = cor.ChartObject.Structure.SeriesDirection == DimensionDirection.Row ? DimensionDirection.Column : DimensionDirection.Row;
			_commands.Bake(new SetChartObjectSeriesDirectionCommand(direction, _pageObjectKey.Value)).Execute();
		}

		public bool CanStartDrag(IDragInfo dragInfo)
		{
			// A drag only starts when the pointer is within 24 units of the dragged item's left
			// edge, so presses elsewhere in the row do not begin a drag.
			return dragInfo.PositionInDraggedItem.X <= 24;
		}

		public void Dispose()
		{
			_subscription.Dispose();
		}

		public void DragCancelled()
		{
		}

		public void Dragging(IDraggingInfo draggingInfo)
		{
		}

		/// <summary>
		/// Sets the insert adorner and move effect only when both the dragged data and the hovered
		/// item are series rows; otherwise nothing is set here.
		/// </summary>
		public void DragOver(IDropInfo dropInfo)
		{

			var source = dropInfo.Data as ChartDataSeryEditorVM;
			var target = dropInfo.TargetItem as ChartDataSeryEditorVM;

			if (source != null && target != null)
			{
				dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
				dropInfo.Effects = DragDropEffects.Move;
			}
		}

		public void Dropped(IDropInfo dropInfo)
		{
		}

		public void Drop(IDropInfo dropInfo)
		{
			if (!_pageObjectKey.HasValue)
				return;

			ChartObjectResult cor = _resultInspector.FindPageObjectResult<ChartObjectResult>(_pageObjectKey.Value);
			if (cor == null)
				return;

			object item = dropInfo.Data;
			var cs = item as ChartDataSeryEditorVM;
			if (cs == null || cs.Key == null)
				return;

			ImmutableArray<SeriesDefinition> sds = cor.Structure.PlotDefinition.Series.Items;
			SeriesDefinition sd = sds.Where(x => x.Key == cs.Key).FirstOrDefault();
			if (sd == null)
				return;

			// InsertIndex is a gap position counted before removal. With [A,B,C,D], dragging B
			// (index 1) to gap 1 or 2 leaves it where it is, so nothing is sent.
			int currentIndex = sds.IndexOf(sd);
			int insertIndex = dropInfo.InsertIndex;

			if (insertIndex == currentIndex || insertIndex == currentIndex + 1)
				return;

			// Removing the item shifts later gaps down by one: B dropped at gap 4 becomes 3, and
			// inserting into [A,C,D] gives [A,C,D,B]. Dragging D to gap 0 gives [D,A,B,C].
			if (insertIndex > currentIndex)
				insertIndex--;

			ImmutableArray<SeriesDefinition> newSds = sds.RemoveAt(currentIndex);
			// An index at or past the original length appends the series.
			if (insertIndex >= sds.Length)
				newSds = newSds.Add(sd);
			else
				newSds = newSds.Insert(insertIndex, sd);

			// The chart structure's own series take the new order; any it holds that the plot does
			// not show follow them.
			ImmutableArray<ChartSeriesDefinition> chartSeries = cor.ChartObject.Structure.Series;
			ChartStructure newCs = cor.ChartObject.Structure.WithSeries(newSds.SelectMany(s => chartSeries.Where(c => c.Key == s.Key))
				.Concat(chartSeries.Where(c => newSds.All(s => s.Key != c.Key))).ToImmutableArray());

			_commands.Bake(new ChangeChartObjectStructureCommand(_pageObjectKey.Value, newCs)).Execute();
		}

		public void Set(PageObjectKey pageObjectKey)
		{
			_pageObjectKey = pageObjectKey;

			// Each non-null chart result becomes the sequence of its plot definition's series
			// projected to row data with their indexes.
			IObservable<IEnumerable<ChartDataSeryData>> cds = _resultInspector
				.ObservePageObjectResult<ChartObjectResult>(pageObjectKey).ExceptNulls()
				.Select(x => x.Structure.PlotDefinition.Series.Items.Select((s, i) => CreateData(s, i, x)));

			var comparer = SortExpressionComparer<ChartDataSeryEditorVM>.Ascending(x => x.Index);
			// EditDiff keys rows by series result key: a key seen before calls Update on its
			// existing row, a new key creates a row, and a vanished key removes it; DisposeMany
			// disposes rows that are removed when they are disposable.
			IDisposable subscription = cds.EditDiff(x => x.Result.Key).TransformWithInlineUpdate(x => new ChartDataSeryEditorVM(x, pageObjectKey, _commands), (vm, data) => vm.Update(data)).Sort(comparer).Bind(out _series).DisposeMany().Subscribe();
			EnvironmentTrigger = new Dratanor.Oak.Core.Behavior.CompositeEnvironmentTrigger(new IEnvironmentTrigger[] { new PageObjectDeselectedEnvironmentTrigger(pageObjectKey, _selectionPipeline), PageObjectRemovedEnvironmentTrigger.Create(_resultInspector, pageObjectKey) });

			// Bundling both lets the serial disposable release subscription and trigger together
			// on the next Set or on Dispose.
			_subscription.Disposable = StableCompositeDisposable.Create(subscription, EnvironmentTrigger);
		}

		public void StartDrag(IDragInfo dragInfo)
		{

			// The row itself becomes the drag payload, which Drop later casts back to read its
			// key.
			var source = dragInfo.SourceItem as ChartDataSeryEditorVM;
			if (source != null)
			{

				dragInfo.Data = source;
				dragInfo.Effects = DragDropEffects.Move;
			}
		}

		public bool TryCatchOccurredException(Exception exception)
		{
			// Returning false leaves the exception unhandled by this view model.
			return false;
		}
	}
}

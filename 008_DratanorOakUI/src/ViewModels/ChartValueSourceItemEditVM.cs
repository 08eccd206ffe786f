/*
 * Edits one chart series (a ValueSourceItem) of a chart page object: its name, color, data
 * dimension and the value axis it is plotted against. A PageObjectObserver delivers each new chart
 * result to Handle, which refreshes the cached item, the available data dimensions and the values
 * shown in the property editors. Each editor's SetValueCommand builds a changed item or structure
 * and runs a ChangeChartObjectStructureCommand through the UI manager's stateful command handler,
 * so every edit reaches the document as a whole-structure replacement. The screen then refreshes
 * when the observer reports the resulting chart. The environment trigger ends editing when the
 * chart is deselected or removed, and Dispose releases the observer and the color editor.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Library.Threading;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class ChartValueSourceItemEditVM : ViewModelBase, IViewableWithMetaData, IEnvironmentTriggerProvider
    {
        /// <summary>
        /// Used as an index into ValueAxisSettings, so Primary means the axis at index 0 and
        /// Secondary the axis at index 1.
        /// </summary>
        public enum ValueAxisEnum
        {
            Primary,
            Secondary
        }


        private readonly DocumentUtilityHub _documentUtility;

        /// <summary>
        /// Lets Dispose run its body on the first call and skip it on later calls.
        /// </summary>
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        private readonly PageObjectKey _pageObjectKey;

        private readonly IUIManager _uiManager;

        private bool _allowSecondaryAxis;

        /// <summary>
        /// Columns or rows of the chart data, chosen by the series direction in Handle; stays null
        /// until a chart result has arrived.
        /// </summary>
        private ImmutableList<DataDimensionDefinition> _dataDimensions;

        /// <summary>
        /// Latest known copy of the series, replaced by Update on each chart result;
        /// ExecuteChangeItem looks for this exact item among the chart's series.
        /// </summary>
        private ValueSourceItem _item;

        private EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;

        private PageObjectObserver _pageObjectObserver;


        public ChartValueSourceItemEditVM(ValueSourceItem item, PageObjectKey pageObjectKey, DocumentUtilityHub documentUtility, IUIManager uiManager)
        {
            _item = item ?? throw new ArgumentNullException("item");
            _pageObjectKey = pageObjectKey;
            _documentUtility = documentUtility ?? throw new ArgumentNullException("documentUtility");
            _uiManager = uiManager ?? throw new ArgumentNullException("uiManager");
            MetaData = new ManualMetaData("Edit series", AbstractIcons.Edit);
            NameProperty = new PropertyModeEditVM<string>(item.SeriesName, new StringPropertyEditVM(item.SeriesName.Value), new SettingMode[]
            {
                SettingMode.Dynamic,
                SettingMode.Manual
            })
            {
                // Reads the field _item, not the constructor argument, so the edit starts from the
                // most recently observed copy of the series.
                SetValueCommand = new RelayCommand<ModableValue<string>>(delegate (ModableValue<string> v)
                {
                    ExecuteChangeItem(_item.WithSeriesName(v));
                })
            };
            // Throws when no page is active, so this view model can only be built while a page is
            // shown.
            Theme theme = uiManager.Window.ActivePageKey.HasValue ? documentUtility.Session.ThemeProvider.GetTheme(uiManager.Window.ActivePageKey.Value) : throw new InvalidOperationException("Cannot retrieve theme without an active page");
            ColorKeyProperty = new ColorKeyPropertyEditVM(item.ColorKey, _uiManager.Session.Pipeline, theme, new ColorSettingMode[]
            {
                ColorSettingMode.Dynamic,
                ColorSettingMode.Manual
            })
            {
                SetValueCommand = new RelayCommand<IChartColorKey>(delegate (IChartColorKey v)
                {
                    ExecuteChangeItem(_item.WithColorKey(v));
                })
            };
            // Starts at Primary; Handle sets the real axis once a chart result is available.
            ValueAxisProperty = new DefaultPropertyEditVM<ValueAxisEnum>(new EnumPropertyEditVM<ValueAxisEnum>(ValueAxisEnum.Primary))
            {
                SetValueCommand = new RelayCommand<ValueAxisEnum>(ExecuteChangeValueAxis)
            };
            ChangeDataCommand = new RelayCommand<UIElement>(OnChangeDataCommand);
            HasData = true;

            // Handle writes to all three property editors, so the observer is created only after
            // they exist; CallbackWithLastResult replays the latest result so the editors start
            // from the document's current state.
            _pageObjectObserver = new PageObjectObserver(_documentUtility.Session.Pipeline, _pageObjectKey, Handle);
            _pageObjectObserver.CallbackWithLastResult();

            // Closes the editor when the chart leaves the selection or is removed from the page.
            EnvironmentTrigger = new CompositeEnvironmentTrigger(new PageObjectDeselectedEnvironmentTrigger(pageObjectKey, uiManager.SharedSelectionState.Dynamic.PageObjects), new PageObjectRemovedEnvironmentTrigger(uiManager.Session.Pipeline, pageObjectKey));
        }

        public bool AllowSecondaryAxis
        {
            get
            {
                return _allowSecondaryAxis;
            }
            set
            {
                SetAndNotifyPropertyChanged(ref _allowSecondaryAxis, value, "AllowSecondaryAxis");
            }
        }



        public ICommand ChangeDataCommand { get; }

        public ColorKeyPropertyEditVM ColorKeyProperty { get; }

        public IEnvironmentTrigger EnvironmentTrigger { get; }

        public bool HasData { get; private set; }

        public IUIMetaData MetaData { get; }

        public PropertyModeEditVM<string> NameProperty { get; }

        public string PreviewDataDimension { get; private set; }

        public DefaultPropertyEditVM<ValueAxisEnum> ValueAxisProperty { get; }

        public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

        private void ExecuteChangeItem(ValueSourceItem newItem)
        {
            // Does nothing when there is no chart result or when _item is no longer among the
            // series, for example when the series changed after the last refresh.
            if (_pageObjectObserver.LastResult.HasValue && _pageObjectObserver.LastResult.Value is ChartObjectResult chartObjectResult)
            {
                ValueSourceItem[] source = (from x in chartObjectResult.Series
                    select x.ValueSourceItem).ToArray();
                if (!source.Contains(_item))
                {
                    return;
                }
                // Swaps the old item for the new one in place, keeping the order; with series [A,
                // B, C] and _item B, the new structure has [A, B', C].
                ChartStructure newStructure = chartObjectResult.ChartObject.Structure.WithSeries(ImmutableArray.ToImmutableArray(source).Replace(_item, newItem));
                ChangeChartObjectStructureCommand t = new ChangeChartObjectStructureCommand(_pageObjectKey, newStructure);
                _uiManager.StatefulCommandHandlerContainer.Bake(t).Execute();
            }
        }

        /// <summary>
        /// Unlike ExecuteChangeItem, this finds the series by key, and adds the series when it is
        /// missing instead of returning.
        /// </summary>
        private void ExecuteChangeValueAxis(ValueAxisEnum value)
        {
            if (!_pageObjectObserver.LastResult.HasValue || !(_pageObjectObserver.LastResult.Value is ChartObjectResult chartObjectResult))
            {
                return;
            }
            ChartStructure structure = chartObjectResult.ChartObject.Structure;
            Maybe<ValueSourceItem> maybe = structure.Series.MaybeFirst((ValueSourceItem x) => x.Key == _item.Key);
            // A secondary axis is created on demand: the first axis is copied with a new unique
            // key and its Position value shifted by 2 modulo 4, so a value of 3 becomes (3 + 2) %
            // 4 = 1.
            if (structure.PlotDefinition.ValueAxisSettings.Length == 1 && value == ValueAxisEnum.Secondary)
            {
                structure = structure.WithPlotDefiniton(structure.PlotDefinition.WithValueAxisSettings(structure.PlotDefinition.ValueAxisSettings.Add(structure.PlotDefinition.ValueAxisSettings[0].WithKey(ValueAxisKey.CreateUnique()).WithPosition((Position)((int)(structure.PlotDefinition.ValueAxisSettings[0].Position + 2) % 4)))));
            }
            // When the chart has two axes, Secondary selects index 1; when it has one and Primary
            // is chosen, index 0 is used and no axis is added.
            ValueSourceItem valueSourceItem = (maybe.HasValue ? maybe.Value : _item).WithValueAxisKey(structure.PlotDefinition.ValueAxisSettings[(int)value].Key);
            structure = ((!maybe.HasValue) ? structure.WithSeries(structure.Series.Add(valueSourceItem)) : structure.WithSeries(structure.Series.Replace(maybe.Value, valueSourceItem)));
            _uiManager.StatefulCommandHandlerContainer.Bake(new ChangeChartObjectStructureCommand(_pageObjectKey, structure)).Execute();
        }

        private void Handle(Maybe<IPageObjectResult> result)
        {
            if (!result.HasValue)
            {
                return;
            }
            if (!(result.Value is ChartObjectResult chartObjectResult))
            {
                return;
            }
            // Keeps the editor's secondary-axis option in step with whether the chart's plot type
            // supports more than one axis.
            AllowSecondaryAxis = chartObjectResult.Structure.PlotDefinition.SupportsMultipleAxis;
            DimensionDirection seriesDirection = chartObjectResult.Structure.SeriesDirection;
            _dataDimensions = ((seriesDirection == DimensionDirection.Column) ? chartObjectResult.Data.Columns : chartObjectResult.Data.Rows);

            // SingleOrDefault throws if two series share this key, and yields null when the series
            // has been removed.
            var series = (from x in chartObjectResult.Series
                where x.Key == _item.Key
                select x).SingleOrDefault();

            // When the series is gone, the cached item and the editors keep their last values.
            if (series == null)
                return;

            Update(series.ValueSourceItem);

            // Runs after Update, so it compares the freshly observed axis key; any key other than
            // the first axis's key shows as Secondary.
            ValueAxisProperty.UpdateValue(((_item.ValueAxisKey == chartObjectResult.ChartObject.Structure.PlotDefinition.ValueAxisSettings[0].Key) ? ValueAxisEnum.Primary : ValueAxisEnum.Secondary));
        }

        /// <summary>
        /// Opens a data-dimension picker placed below the clicked element; the chosen key comes
        /// back through OnDataDimensionKeySelected.
        /// </summary>
        private void OnChangeDataCommand(UIElement element)
        {
            StartChangeValueSourceItemDataCommand t = new StartChangeValueSourceItemDataCommand(_item.Key, _dataDimensions, OnDataDimensionKeySelected, element, PlacementMode.Bottom);
            _uiManager.StatefulCommandHandlerContainer.Bake(t).Execute();
        }

        private void OnDataDimensionKeySelected(DataDimensionKey dataDimensionKey)
        {
            ExecuteChangeItem(_item.WithDataKey(dataDimensionKey));
        }

        /// <summary>
        /// Must run after _dataDimensions is set, as Handle does. If no dimension matches the data
        /// key, PreviewDataDimension keeps its previous text.
        /// </summary>
        private void Update(ValueSourceItem item)
        {
            _item = item;
            foreach (DataDimensionDefinition dataDimension in _dataDimensions)
            {
                if (dataDimension.Key == _item.DataKey)
                {
                    PreviewDataDimension = dataDimension.Name;
                    OnPropertyChanged("PreviewDataDimension");
                    break;
                }
            }
            ColorKeyProperty.UpdateValue(_item.ColorKey);
            NameProperty.UpdateValue(_item.SeriesName);
        }

        /// <summary>
        /// Releases the observer first so no further chart results reach Handle.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed.CompareExchangeTo(true))
            {
                _pageObjectObserver.Dispose();
                ColorKeyProperty.Dispose();
            }
        }
    }
}

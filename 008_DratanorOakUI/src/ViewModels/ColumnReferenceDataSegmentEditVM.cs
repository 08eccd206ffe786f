/*
 * Edits which column a column-reference data segment points at. The constructor subscribes to the
 * page object's data result and keeps a sorted list of its columns, each labelled with a
 * descriptor of its cell contents. The column key property offers that list as its manual choices.
 * When a key is set, it is checked against the list, written into a new segment value and passed
 * on through SetValueInSourceCommand. Dispose ends the subscription to the result stream.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Dimensions;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using DynamicData;
using DynamicData.Binding;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class ColumnReferenceDataSegmentEditVM : ViewModelBase, IDataSegmentContentEditVM, IDisposable
    {
        private readonly ReadOnlyObservableCollection<DataDimensionMetaData> _optionColumns;
        private readonly IDisposable _subscription;
        /// <summary>
        /// The segment is replaced on each key change, not changed in place, so the command always
        /// receives the latest value.
        /// </summary>
        private ColumnReferenceDataSegment _source;

        public ColumnReferenceDataSegmentEditVM(ColumnReferenceDataSegment source, PageObjectKey pageObjectKey, IResultInspector resultInspector)
        {
            _source = source;

            var comparer = SortExpressionComparer<DataDimensionMetaData>.Ascending(x => x.Index);

            // Null results are dropped. Each result's columns are diffed by key, so unchanged
            // columns keep their entries. They are then turned into metadata, sorted by their
            // position in the data and bound into _optionColumns.
            _subscription = resultInspector.ObservePageObjectResult<IDataPageObjectResult>(pageObjectKey)
                .ExceptNulls()
                .Select(x => x.Data.Columns.Select((column, i) => (data: x.Data, column, i)))
                .EditDiff(x => x.column.Key)
                .Transform(x => ToMetaData(x.data, x.column, x.i))
                .Sort(comparer)
                .Bind(out _optionColumns)
                .Subscribe();

            // Only automatic and manual modes are offered, and the manual editor picks from the
            // bound column list.
            ColumnKeyProperty = new PropertyModeEditVM<DataDimensionKey>(_source.ReferenceKey, new DataDimensionKeyPropertyEditVM(_optionColumns), SettingMode.Automatic, SettingMode.Manual);
            ColumnKeyProperty.SetValueCommand = new RelayCommand<ModableValue<DataDimensionKey>>(OnSetColumnKey);
        }

        public IPropertyEditVM<ModableValue<DataDimensionKey>> ColumnKeyProperty { get; }
        public RelayCommand<IDataSegment> SetValueInSourceCommand { get; set; }
        private ModableValue<DataDimensionKey> EnsureValidKey(ModableValue<DataDimensionKey> input)
        {
            // A manual key that names a column missing from the current result is replaced by the
            // listed column with the lowest index. An automatic key, or any key while no columns
            // are known yet, passes through unchanged.
            if (_optionColumns.Count > 0 && input.Mode == SettingMode.Manual && !_optionColumns.Any(o => o.Key == input.Value))
            {
                return ModableValue<DataDimensionKey>.Manual(_optionColumns.First().Key);
            }

            return input;
        }

        private void OnSetColumnKey(ModableValue<DataDimensionKey> updatedKey)
        {
            updatedKey = EnsureValidKey(updatedKey);

            _source = _source.WithReferenceKey(updatedKey);
            SetValueInSourceCommand?.Execute(_source);
        }

        private DataDimensionMetaData ToMetaData(PipelineData data, DataDimensionDefinition column, int index)
        {
            // The descriptor is built from every row's cell in this column, so the label reflects
            // the column's current contents.
            string descriptor = DataDescriptor.Get(data.Rows.Select(x => data.GetCell(new CellDataKey(column.Key, x.Key)).Content));

            return new DataDimensionMetaData(column.Key, column.Name + " (" + descriptor + ")", index);
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}

/*
 * Lays a chart snapshot's data out as a grid of columns and rows. One direction lists the category
 * positions: the series dimension slot first, when present, then each category. The other
 * direction lists the series positions: the category dimension slot, then a Mekko plot's category
 * size slot, then each series. NormalDirection decides which direction becomes the columns. All
 * state is read once from the snapshot in the constructor. The offset methods report how many
 * leading header slots come before the first category or series, which is how callers tell header
 * positions from data positions.
 */
using static Dratanor.Oak.Core.DocumentModel.ChartStructure;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Chart
{
    public sealed partial class ChartStructureDataOrder
    {
        private readonly IPlotDefinition _plotDefinition;
        private readonly Snapshot _snapshot;
        private readonly ImmutableList<ChartCategoryDefinitionResult> _categories;
        private readonly ImmutableArray<SeriesDefinition> _series;
        private readonly DataDimensionKey? _categoryDimension;
        private readonly DataDimensionKey? _seriesDimension;

        /// <summary>
        /// Caches the plot definition, categories, series and both dimensions from the snapshot, so
        /// later changes to a new snapshot do not show up here.
        /// </summary>
        public ChartStructureDataOrder(Snapshot snapshot)
        {
            _snapshot = snapshot;
            _plotDefinition = _snapshot.PlotDefinition;
            _categories = _snapshot.Categories.Categories;
            _series = _snapshot.PlotDefinition.Series.Items;
            _seriesDimension = _snapshot.SeriesDimension;
            _categoryDimension = _snapshot.CategoryDimension;
        }

        public int ColumnCount => NormalDirection() ? GetCategoryDirectionCount() : GetSeriesDirectionCount();
        public int RowCount => NormalDirection() ? GetSeriesDirectionCount() : GetCategoryDirectionCount();
        public DataDimensionKey? CategoryDimension => _categoryDimension;
        public DataDimensionKey? SeriesDimension => _seriesDimension;

        /// <summary>
        /// With a series dimension, index 0 is that dimension and the categories shift by one. For
        /// example, with 3 categories the count is 4, and index 2 returns _categories[1].DataKey.
        /// Without one, index maps to _categories directly.
        /// </summary>
        private DataDimensionKey GetCategoryDirectionKey(int index)
        {
            if (_seriesDimension != null)
            {
                if (index == 0)
                    return _seriesDimension.Value;

                index -= 1;
            }

            return _categories[index].DataKey;
        }

        /// <summary>
        /// Header slots get a fresh TabularDataDimension on each call, so repeated calls do not
        /// return the same instance. Category slots return the stored category result itself.
        /// </summary>
        private ITabularDataDimension GetCategoryDirectionDimension(int index)
        {
            if (_seriesDimension != null)
            {
                if (index == 0)
                    return new TabularDataDimension(_seriesDimension.Value);

                index -= 1;
            }

            return _categories[index];
        }

        /// <summary>
        /// The Mekko size slot is only checked inside the category-dimension branch, matching
        /// GetSeriesCountOffset. For example, with a category dimension and a size dimension, index
        /// 0 is the category dimension, 1 is the size dimension, and 2 is _series[0].
        /// </summary>
        private DataDimensionKey GetSeriesDirectionKey(int index)
        {
            if (_categoryDimension != null)
            {
                if (index == 0)
                    return _categoryDimension.Value;

                index -= 1;

                if (_plotDefinition is IMekkoPlotDefinition mekkoDef && mekkoDef.CategorySizeDimension != null)
                {
                    if (index == 0)
                        return mekkoDef.CategorySizeDimension.Value;

                    index -= 1;
                }
            }

            return _series[index].DataKey;
        }

        private ITabularDataDimension GetSeriesDirectionDimension(int index)
        {
            if (_categoryDimension != null)
            {
                if (index == 0)
                    return new TabularDataDimension(_categoryDimension.Value);

                index -= 1;

                if (_plotDefinition is IMekkoPlotDefinition mekkoDef && mekkoDef.CategorySizeDimension != null)
                {
                    if (index == 0)
                        return new TabularDataDimension(mekkoDef.CategorySizeDimension.Value);

                    index -= 1;
                }
            }

            return _series[index];
        }

        /// <summary>
        /// True when series run along rows. In that case categories form the columns and series
        /// form the rows, and every column and row accessor below swaps the two when this is false.
        /// </summary>
        public bool NormalDirection()
        {
            return _plotDefinition.Series.Direction == DimensionDirection.Row;
        }

        /// <summary>
        /// The leading positions of the category direction that hold no category: the series dimension, when there
        /// is one. Keeps the index shifting of GetCategoryDirectionKey.
        /// </summary>
        internal int GetCategoryCountOffset() => _seriesDimension != null ? 1 : 0;

        /// <summary>
        /// The leading positions of the series direction that hold no series: the category dimension, when there is
        /// one, and after it a Mekko plot's category size slot, when it has one. Keeps the index shifting of GetSeriesDirectionKey.
        /// </summary>
        internal int GetSeriesCountOffset() => _categoryDimension == null ? 0 : _plotDefinition is IMekkoPlotDefinition { CategorySizeDimension: not null } ? 2 : 1;

        /// <summary>
        /// The count includes the header slot, so it equals the highest valid index plus one for
        /// GetCategoryDirectionKey and GetCategoryDirectionDimension.
        /// </summary>
        public int GetCategoryDirectionCount()
        {
            return _categories.Count + GetCategoryCountOffset();
        }

        public int GetSeriesDirectionCount()
        {
            return _series.Length + GetSeriesCountOffset();
        }

        /// <summary>
        /// Both indexes are grid positions that include the header slots, so index 0 may resolve to
        /// a dimension key rather than a category or series.
        /// </summary>
        public CellDataKey GetKey(int columnIndex, int rowIndex)
        {
            var columnKey = GetColumnKey(columnIndex);
            var rowKey = GetRowKey(rowIndex);
            return new CellDataKey(columnKey, rowKey);
        }
        
        /// <summary>
        /// The number of header columns before the first data column. Subtracting it from a column
        /// index gives the position in the category or series list.
        /// </summary>
        public int GetColumnOffset()
        {
            return NormalDirection() ? GetCategoryCountOffset() : GetSeriesCountOffset();
        }

        public int GetRowOffset()
        {
            return NormalDirection() ? GetSeriesCountOffset() : GetCategoryCountOffset();
        }

        public DataDimensionKey GetColumnKey(int index)
        {
            return NormalDirection() ? GetCategoryDirectionKey(index) : GetSeriesDirectionKey(index);
        }

        public DataDimensionKey GetRowKey(int index)
        {
            return NormalDirection() ? GetSeriesDirectionKey(index) : GetCategoryDirectionKey(index);
        }

        /// <summary>
        /// Returns a materialized list, while GetColumns and GetRows return lazy sequences that are
        /// recomputed, with new header dimension objects, on every enumeration.
        /// </summary>
        public ImmutableList<DataDimensionKey> GetColumnKeys()
        {
            return NormalDirection() ?
             Enumerable.Range(0, ColumnCount).Select(GetCategoryDirectionKey).ToImmutableList() 
               : Enumerable.Range(0, ColumnCount).Select(GetSeriesDirectionKey).ToImmutableList();
        }

        public ImmutableList<DataDimensionKey> GetRowKeys()
        {
            return NormalDirection() ?
                Enumerable.Range(0, RowCount).Select(GetSeriesDirectionKey).ToImmutableList()
                : 
                Enumerable.Range(0, RowCount).Select(GetCategoryDirectionKey).ToImmutableList();
        }
        
        public ITabularDataDimension GetColumn(int index)
        {
            return NormalDirection() ? GetCategoryDirectionDimension(index) : GetSeriesDirectionDimension(index);
        }

        public ITabularDataDimension GetRow(int index)
        {
            return NormalDirection() ? GetSeriesDirectionDimension(index) : GetCategoryDirectionDimension(index);
        }

        public IEnumerable<ITabularDataDimension> GetColumns()
        {
            return NormalDirection() ?
                Enumerable.Range(0, ColumnCount).Select(GetCategoryDirectionDimension)
                : Enumerable.Range(0, ColumnCount).Select(GetSeriesDirectionDimension);
        }

        public IEnumerable<ITabularDataDimension> GetRows()
        {
            return NormalDirection() ?
                Enumerable.Range(0, RowCount).Select(GetSeriesDirectionDimension)
                : Enumerable.Range(0, RowCount).Select(GetCategoryDirectionDimension);
        }
    }
}

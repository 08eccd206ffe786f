/*
 * Produces display names for rows and columns by index, and descriptions of where a category,
 * series, row or column takes its values from in PipelineData. Each description method takes an
 * int cap named after the opposite dimension, such as maxSeries for a category.
 */
using System.Collections.Immutable;
using System.Resources;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Tables;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Data.Naming;

public interface IDimensionNaming
{
    string GetCategoryValueSourceDescription(
        ChartCategoryDefinitionResult category,
        DimensionDirection seriesDirection,
        PipelineData data,
        int maxSeries);


    /// <summary>
    /// Name only from an index; no data is needed, unlike the description methods.
    /// </summary>
    string GetColumnName(int index);

    string GetColumnValueSourceDescription(
        DataDimensionKey columnDataDimensionKey,
        int index,
        PipelineData data,
        int maxRows,
        bool ellipses = false);

    string GetRowName(int index);

    /// <summary>
    /// The row and column description methods also take an ellipses flag, false unless the caller
    /// passes true.
    /// </summary>
    string GetRowValueSourceDescription(
        DataDimensionKey rowDataDimensionKey,
        int index,
        PipelineData data,
        int maxColumns,
        bool ellipses = false);

    string GetSeriesValueSourceDescription(
        SeriesDefinition series,
        DimensionDirection seriesDirection,
        PipelineData data,
        int maxCategories);
}

/*
 * Contracts for the plot definition results of a page object. Each result is keyed by its plot
 * definition. Clustered results also expose nullable keys for their first and last category and
 * series. The internal builder takes categories one at a time, each with its category key and the
 * series index and key pairs of its data points, and ToResult produces the finished definition
 * result.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes
{
    public interface IPlotDefinitionPageObjectResult : IModifiablePageObjectResult, IRenderablePageObjectResult, IPageObjectResult, IDataEquatable<IPageObjectResult>
    {
        ImmutableArray<IPlotDefinitionResult> PlotDefinitionResults { get; }
    }

    public interface IPlotDefinitionResult
    {
        PlotDefinitionKey Key { get; }

        [System.Obsolete("Use series instead")]
        SeriesKeyMap SeriesKeyMap { get; }
    }

    public interface IClusteredPlotDefinitionResult : IPlotDefinitionResult
    {
        StructureDimensionKey? FirstCategory { get; }

        SeriesKey? FirstSeriesKey { get; }

        StructureDimensionKey? LastCategory { get; }

        SeriesKey? LastSeriesKey { get; }
    }

    internal interface IPlotDefinitionResultBuilder
    {
        /// <summary>
        /// The pairs connect each data point's series index to its series key.
        /// </summary>
        void Add(Category result, StructureDimensionKey categoryKey, System.Collections.Generic.IEnumerable<(int seriesIndex, SeriesKey seriesKey)> seriesKeys);

        IPlotDefinitionResult ToResult();
    }
}

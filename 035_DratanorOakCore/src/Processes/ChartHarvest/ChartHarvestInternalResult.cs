/*
 * Carries one harvested category of a plot group to a plot builder: the plot group's syntax path
 * and annotation, the vector and category positions, the category's structure key and the
 * harvested series.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    internal struct ChartHarvestInternalResult
    {
        #region Constructors

        public ChartHarvestInternalResult(ISyntaxNodePath plotGroupPath, IPlotSyntaxAnnotation annotation, int vectorIndex, StructureDimensionKey categoryStructureKey, int categoryIndex, ImmutableArray<SeriesHarvestInternalResult> series)
        {
            // Only the path and the annotation are checked, and a null throws; the indexes, the
            // key and the series array are stored as given. A default instance of this struct
            // skips the constructor, so its path and annotation are null and Series is a default
            // ImmutableArray.
            PlotGroupPath = plotGroupPath ?? throw new ArgumentNullException(nameof(plotGroupPath));
            Annotation = annotation ?? throw new ArgumentNullException(nameof(annotation));
            VectorIndex = vectorIndex;
            // The category key parameter is exposed under the name StructureDimensionKey.
            StructureDimensionKey = categoryStructureKey;
            CategoryIndex = categoryIndex;
            Series = series;
        }

        #endregion

        #region Properties

        public IPlotSyntaxAnnotation Annotation { get; }

        public int CategoryIndex { get; }

        public ISyntaxNodePath PlotGroupPath { get; }

        public ImmutableArray<SeriesHarvestInternalResult> Series { get; }

        public StructureDimensionKey StructureDimensionKey { get; }

        public int VectorIndex { get; }

        #endregion
    }
}

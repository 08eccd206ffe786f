/*
 * Bundles everything the main chart pipeline produced for one chart object: the object itself, its
 * modifiers, structure snapshot, key-to-index map, syntax package, warnings, pipeline data and
 * series results. The chart harvest step reads these values and copies most of them into a
 * ChartObjectResult. The object also serves as a page-object result under its three result
 * interfaces.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.NotificationSystem;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes
{
    internal sealed class ChartObjectMainProcessResult : IModifiablePageObjectResult, IRenderablePageObjectResult, IDataPageObjectResult
    {
        public ChartObjectMainProcessResult(ChartObject chartObject,
            ModifierCollection modifiers,
            ChartStructure.Snapshot structure,
            StructureKeyIndexMap structureToIndexMap,
            ISyntaxPackageResult package,
            ImmutableList<IPageObjectNotification> warnings,
            PipelineData data,
            ImmutableArray<SeriesResult> series,
            DataDimensionKey seriesDimension)
        {
            // The chart object, modifiers, structure, package and warnings are checked for null.
            // The index map, data, series and series dimension are stored without any check.
            ChartObject = chartObject ?? throw new ArgumentNullException(nameof(chartObject));
            Modifiers = modifiers ?? throw new ArgumentNullException(nameof(modifiers));
            Structure = structure ?? throw new ArgumentNullException(nameof(structure));
            StructureKeyIndexMap = structureToIndexMap;
            Package = package ?? throw new ArgumentNullException(nameof(package));
            Warnings = warnings ?? throw new ArgumentNullException(nameof(warnings));
            Data = data;
            Series = series;
            SeriesDimension = seriesDimension;
        }

        public ChartObject ChartObject { get; }
        public PipelineData Data { get; }
        public ModifierCollection Modifiers { get; }
        public ISyntaxPackageResult Package { get; }
        /// <summary>
        /// Both PageObject and Position are read from ChartObject on every access, so they always
        /// reflect the object this result was built for.
        /// </summary>
        public IPageObject PageObject => ChartObject;
        public IPositionDefinition Position => ChartObject.Position;
        public DataDimensionKey SeriesDimension { get; }
        public ImmutableArray<SeriesResult> Series { get; }
        public StructureKeyIndexMap StructureKeyIndexMap { get; }
        public ChartStructure.Snapshot Structure { get; }
        public ImmutableList<IPageObjectNotification> Warnings { get; }

        /// <summary>
        /// Data equality here means identity: only this very instance counts as equal. Two
        /// separately built results with the same contents compare unequal, and so does any other
        /// kind of result.
        /// </summary>
        public bool IsDataEqual(IPageObjectResult other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (!(other is ChartObjectMainProcessResult))
                return false;

            return ReferenceEquals(this, other);
        }
    }
}

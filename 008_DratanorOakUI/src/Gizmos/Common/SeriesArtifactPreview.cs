/*
 * Immutable holder for a series artifact preview: vector key and index, category key, series key
 * and bounding rectangle, all fixed at construction.
 */
using System.Windows;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public class SeriesArtifactPreview
    {
        public SeriesArtifactPreview(StructureDimensionKey vector, int vectorIndex, StructureDimensionKey category, SeriesKey seriesKey, Rect bounds)
        {
            Vector = vector;
            VectorIndex = vectorIndex;
            Category = category;
            SeriesKey = seriesKey;
            Bounds = bounds;
        }

        public Rect Bounds { get; }
        public StructureDimensionKey Category { get; }
        public SeriesKey SeriesKey { get; }
        public int VectorIndex { get; }
        public StructureDimensionKey Vector { get; }
    }
}

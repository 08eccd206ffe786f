/*
 * Matches a scatter data point node by both its series key and its data point key. The series key
 * comes from the closest series annotation on the path, and the point key comes from the node
 * itself.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ScatterDataPointSelector : ISyntaxNodeSelector
    {
        #region Constructors

        public ScatterDataPointSelector(SeriesKey seriesKey, StructureDimensionKey dataPointKey)
        {
            _seriesKey = seriesKey;
            _dataPointKey = dataPointKey;
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (!(path.Current.Annotation is ScatterDataPointAnnotation scatterDataPointAnnotation))
            {
                return false;
            }

            // The series lookup runs only after the node has proved to be a scatter point, so any
            // other node is rejected at once. A point without an enclosing series is also
            // rejected.
            var potentialSeriesAnnotation = path.GetClosestAnnotationOfType<IPlotSeriesAnnotation>();
            if (!potentialSeriesAnnotation.HasValue)
            {
                return false;
            }

            return potentialSeriesAnnotation.Value.Key == _seriesKey && scatterDataPointAnnotation.DataPointKey == _dataPointKey;
        }

        #endregion ISyntaxNodeSelector

        #region Fields

        private readonly StructureDimensionKey _dataPointKey;
        private readonly SeriesKey _seriesKey;

        #endregion Fields
    }
}

/*
 * Matches a scatter data point node when its own data point key and the key of its nearest
 * enclosing plot series both equal the pair given at construction.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using Tables;

using Modification;
using SyntaxStructure.Annotations;

public sealed class ScatterDataPointSelector : ISyntaxNodeSelector
{
    readonly StructureDimensionKey _dataPointKey;
    readonly SeriesKey _seriesKey;

    public ScatterDataPointSelector(SeriesKey seriesKey, StructureDimensionKey dataPointKey)
    { 
        _seriesKey = seriesKey;
        _dataPointKey = dataPointKey;
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is not ScatterDataPointAnnotation scatterDataPoint)
        {
            return false;
        }

        // A data point with no enclosing series annotation cannot be tied to a series, so it is
        // rejected before any keys are compared.
        if (path.GetClosestAnnotationOfType<IPlotSeriesAnnotation>() is not { } parentSeries)
        {
            return false;
        }

        var annotationSeriesKey = parentSeries?.Key;

        return annotationSeriesKey == _seriesKey && scatterDataPoint.DataPointKey == _dataPointKey;
    }
}

/*
 * Annotation for a plotted series, identified by its series key and also a data container.
 */
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface IPlotSeriesAnnotation : ISyntaxNodeAnnotation, IDataContainer
{
    SeriesKey Key { get; }
}

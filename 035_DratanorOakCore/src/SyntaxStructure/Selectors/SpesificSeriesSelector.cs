/*
 * Matches the plot series node whose series key equals the key given at construction; only the
 * node itself is tested, not its descendants.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using Modification;
using SyntaxStructure.Annotations;

public sealed class SpesificSeriesSelector : ISyntaxNodeSelector
{
    readonly SeriesKey _key;

    public SpesificSeriesSelector(SeriesKey key) => _key = key;

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) =>
        path.Current.Annotation is IPlotSeriesAnnotation plotSeriesAnnotation && plotSeriesAnnotation.Key == _key;
}

/*
 * Matches a node whose own annotation is a plot series annotation with the series key given at
 * construction. Nodes nested inside the series, and annotations that are not series, are rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class SpesificSeriesSelector : ISyntaxNodeSelector
    {
        #region Constructors

        public SpesificSeriesSelector(SeriesKey key)
        {
            _key = key;
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (!(path.Current.Annotation is IPlotSeriesAnnotation serieAnnotation))
            {
                return false;
            }

            // Keys are compared with ==, so the result follows SeriesKey's equality.
            return serieAnnotation.Key == _key;
        }

        #endregion ISyntaxNodeSelector

        #region Fields

        private readonly SeriesKey _key;

        #endregion Fields
    }
}

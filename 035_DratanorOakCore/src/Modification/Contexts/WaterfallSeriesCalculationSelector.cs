/*
 * Accepts a waterfall series node when the data its DataPointer resolves to is a text run whose
 * text equals the string held by the selector. The pointer is resolved against the node's own path
 * with no constraint, and the data is read through the ambient context.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class WaterfallSeriesCalculationSelector : ISyntaxNodeSelector
    {
        private readonly string _seriesCalculationType;
        /// <summary>
        /// Each access to SumSeries or SumTotal builds a new instance. The two differ only in the
        /// case of their string, and the comparison below is case-sensitive.
        /// </summary>
        public static WaterfallSeriesCalculationSelector SumSeries
        {
            get { return new WaterfallSeriesCalculationSelector("s"); }
        }
        public static WaterfallSeriesCalculationSelector SumTotal
        {
            get { return new WaterfallSeriesCalculationSelector("S"); }
        }
        public WaterfallSeriesCalculationSelector(string seriesCalculationType)
        {
            _seriesCalculationType = seriesCalculationType;
        }
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (path.Current.Annotation is not WaterfallPlotSeriesAnnotation annotation)
                return false;
            var content = annotation.DataPointer
                .Resolve(path, DataPointerConstraint.NoConstraint)
                .PipeMaybe(x => x.GetData(ambientContext));
            // An unresolved pointer, missing data or content that is not a text run each yield
            // false.
            return content.HasValue && content.Value is Dratanor.Data.Infrastructure.TextRun tr && tr.Text == _seriesCalculationType;
        }
    }
}

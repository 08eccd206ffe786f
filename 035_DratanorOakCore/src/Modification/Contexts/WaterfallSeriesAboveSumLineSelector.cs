/*
 * Accepts waterfall series nodes whose annotation has AboveSumLine set. It holds no state, and
 * every node that is not a waterfall series is rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class WaterfallSeriesAboveSumLineSelector : ISyntaxNodeSelector
    {
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is WaterfallPlotSeriesAnnotation annotation && annotation.AboveSumLine;
        }
    }
}

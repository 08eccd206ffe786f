/*
 * Accepts a node when the closest enclosing plot has a direct series whose resolved data property
 * is a waterfall calculation value, so every node under that plot gets the same answer.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Linq;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class CategoryHasTotalDataPointSelector : ISyntaxNodeSelector
    {
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var root = path.GetClosest<IPlotSyntaxAnnotation>();

            if (!root.HasValue)
                return false;

            // A plot without direct series yields false.
            return root.Value.GetDirectDescendents<IPlotSeriesAnnotation>()
                .Select(x => propertyResolver.Properties.ResolvePropertyValue<ITextContent, DataProperty>(x, ambientContext, propertyResolver.Calculations, PropertyOrigin.Everything))
                .Any(x => x.PropertyValue is WaterfallCalculationDataPropertyValue);
        }
    }
}

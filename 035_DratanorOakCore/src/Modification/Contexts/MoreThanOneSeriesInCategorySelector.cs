/*
 * Finds the closest plot annotation above the node and counts the data values of its direct series
 * children, accepting when more than one of them is not an EmptyRun.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Linq;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    /// <summary>
    /// Selects nodes where the node defines more than one series for its category.
    /// </summary>
    public sealed class MoreThanOneSeriesInCategorySelector : ISyntaxNodeSelector
    {
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var categoryContainer = path.GetClosest<IPlotSyntaxAnnotation>();
            if (!categoryContainer.HasValue)
            {
                return false;
            }

            // Each series is resolved through the property resolver as text content of its data
            // property; with values 5, empty and 7 the count is 2, so the node is accepted.
            var plotValues = categoryContainer.Value.GetDirectDescendents<IPlotSeriesAnnotation>()
                .Select(propertyResolver.ResolveValue<ITextContent, DataProperty>)
                .Where(x => !(x is EmptyRun));
            return plotValues.Count() > 1;
        }
    }
}

/*
 * Accepts a node when the nearest plot node on its path has exactly one direct series child whose
 * resolved data text is not an empty run. A node with no enclosing plot is rejected.
 */
using System;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class OneSeriesInCategorySelector : ISyntaxNodeSelector
    {
        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var maybePath = path.GetClosest<IPlotSyntaxAnnotation>();
            if (!maybePath.HasValue)
            {
                return false;
            }

            var directDescendants = maybePath.Value.GetDirectDescendents<IPlotSeriesAnnotation>();
            var preliminarySeriesTextContent = directDescendants.Select(propertyResolver.ResolveValue<ITextContent, DataProperty>);
            // Series whose DataProperty resolves to an EmptyRun are dropped before counting. A
            // plot with two series, one of them empty, counts as one and matches; zero or two or
            // more non-empty series reject.
            var filteredSeriesTextContent = preliminarySeriesTextContent.Where(x => !(x is EmptyRun));

            return filteredSeriesTextContent.Count() == 1;
        }

        #endregion ISyntaxNodeSelector
    }
}

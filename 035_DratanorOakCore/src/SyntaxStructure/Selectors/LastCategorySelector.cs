/*
 * Accepts a node whose plot category index equals the number of siblings of its nearest category
 * annotation. With a sibling count of 3, only index 3 matches, and a node with no index or
 * category is rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class LastCategorySelector : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver
    )
    {
        var index = path.GetPlotCategoryIndex();

        if (index == null)
            return false;

        var closest = path.GetClosest<PlotCategoryAnnotation>();

        if (closest == null)
            return false;

        return index == closest.GetSiblings<PlotCategoryAnnotation>().Count();
    }
}

/*
 * Accepts any node that sits in the plot category at index zero, as reported by the path.
 */
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class FirstCategorySelector : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var index = path.GetPlotCategoryIndex();
        // Nodes with no category index are rejected.
        if (index == null) return false;

        // we want the index to be zero
        return index == 0;
    }
}

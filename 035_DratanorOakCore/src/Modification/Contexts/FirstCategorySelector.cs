/*
 * Accepts nodes whose path gives plot category index 0; a path with no category index is rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class FirstCategorySelector : ISyntaxNodeSelector
    {
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var index = path.GetPlotCategoryIndex();

            return index.HasValue && index == 0;
        }
    }
}

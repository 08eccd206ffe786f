/*
 * Accepts any node whose path resolves to the given plot category key, so all nodes under one
 * category share the same answer.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class DescendantOfCategorySelector : ISyntaxNodeSelector
    {
        public DescendantOfCategorySelector(StructureDimensionKey categoryKey)
        {
            CategoryKey = categoryKey;
        }

        /// <summary>
        /// Exposed so callers can read which category the selector targets.
        /// </summary>
        public StructureDimensionKey CategoryKey { get; }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var key = path.GetPlotCategoryKey();

            return key == CategoryKey;
        }
    }
}

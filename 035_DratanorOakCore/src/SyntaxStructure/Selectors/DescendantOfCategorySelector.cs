/*
 * Accepts any node under the given plot category by comparing the category key the path reports
 * with the key given at construction.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class DescendantOfCategorySelector : ISyntaxNodeSelector
{
    public StructureDimensionKey CategoryKey { get; }

    public DescendantOfCategorySelector(
        StructureDimensionKey categoryKey) =>
        (CategoryKey) = (categoryKey);

    /// <summary>
    /// With no category the key is null, and the lifted comparison with the stored key is false.
    /// </summary>
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver) =>
        path.GetPlotCategoryKey() == CategoryKey;
}

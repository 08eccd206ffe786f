/*
 * Accepts total-label nodes that belong to one category, read from the closest plot category
 * annotation on the path.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class CategoryTotalLabelSelector : ISyntaxNodeSelector
{
    public StructureDimensionKey CategoryKey { get; }

    public CategoryTotalLabelSelector(
        StructureDimensionKey categoryKey) =>
        (CategoryKey) = (categoryKey);

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is not TotalLabelSyntaxAnnotation) return false;

        // With no category annotation the null-conditional yields null, which never equals the
        // key, so the node is rejected.
        return path.GetClosestAnnotationOfType<PlotCategoryAnnotation>()?.StructureDimensionKey == CategoryKey;
    }
}

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using Annotations;

/// <summary>
/// Matches the nodes laid in a cell, where a row and a column intersect; a node outside every cell
/// never matches.
/// </summary>
public sealed class IntersectionSelector : ISyntaxNodeSelector
{
    public static readonly IntersectionSelector Value = new();

    private IntersectionSelector()
    {
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) =>
        path.GetClosestAnnotationOfType<CellSyntaxAnnotation>() is not null;
}

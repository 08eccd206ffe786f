/*
 * Accepts a node when the closest cell annotation on its path lies in one of a fixed set of
 * columns, using the column part of that cell's structure key.
 */
using System.Collections.Immutable;

using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ColumnsSelector : ISyntaxNodeSelector
{
    private readonly ImmutableHashSet<StructureDimensionKey> _keys;

    /// <summary>
    /// A null set throws here; an empty set gives a selector that matches nothing.
    /// </summary>
    public ColumnsSelector(
        ImmutableHashSet<StructureDimensionKey> keys) =>
        _keys = keys ??
            throw new ArgumentNullException(nameof(keys));

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {

        var cellNode = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
        // Nodes with no cell on their path are rejected.
        if (cellNode == null) return false;

        return _keys.Contains(cellNode.StructureKey.ColumnKey);
    }
}

/*
 * Accepts nodes for which the path reports a column key equal to the single key given at
 * construction; the node's own annotation type is not checked here.
 */
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ColumnSelector : ISyntaxNodeSelector
{
    private readonly StructureDimensionKey _key;

    public ColumnSelector(
        StructureDimensionKey key) =>
        _key = key;

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        return path.GetColumnKey() == _key;
    }
}

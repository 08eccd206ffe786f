/*
 * Matches nodes whose row key, as the path reports it, is in a fixed set of structure dimension
 * keys; a node with no row key never matches.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using Tables;

public sealed class RowsSelector : ISyntaxNodeSelector
{
    readonly System.Collections.Immutable.ImmutableHashSet<StructureDimensionKey> _keys;

    public static RowsSelector Create(params System.Collections.Immutable.ImmutableHashSet<StructureDimensionKey> keys) => new RowsSelector(keys);

    public RowsSelector(System.Collections.Immutable.ImmutableHashSet<StructureDimensionKey> keys) => _keys = keys;

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) =>
        path.GetRowKey() is { } key && _keys.Contains(key);
}

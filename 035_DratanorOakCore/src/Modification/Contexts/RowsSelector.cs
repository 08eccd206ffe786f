/*
 * Matches a node whose row key, read from its path, is in a fixed immutable set of structure
 * dimension keys. Nodes without a row key are rejected.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class RowsSelector : ISyntaxNodeSelector
    {
        #region Fields

        private readonly ImmutableHashSet<StructureDimensionKey> _keys;

        #endregion Fields

        #region Factories

        /// <summary>
        /// Duplicate keys collapse in the set. An empty key list yields a selector that rejects
        /// every node.
        /// </summary>
        public static RowsSelector Create(params StructureDimensionKey[] keys)
        {
            return new RowsSelector(keys.ToImmutableHashSet());
        }

        #endregion Factories
        #region Constructors

        public RowsSelector(ImmutableHashSet<StructureDimensionKey> keys)
        {
            _keys = keys;
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var maybeRowKey = path.GetRowKey();

            // A null row key means no row applies to this path, so the set is never consulted for
            // it.
            if (maybeRowKey == null)
            {
                return false;
            }

            return _keys.Contains(maybeRowKey.Value);
        }

        #endregion ISyntaxNodeSelector
    }
}

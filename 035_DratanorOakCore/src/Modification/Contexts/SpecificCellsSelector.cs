/*
 * Matches a node lying in a table cell whose structure key is in a fixed set. The nearest cell
 * annotation on the path decides, so everything nested in a listed cell matches too.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class SpecificCellsSelector : ISyntaxNodeSelector
    {
        #region Constructors

        /// <summary>
        /// The set is kept as given. An empty set rejects every node.
        /// </summary>
        public SpecificCellsSelector(ImmutableHashSet<CellStructureKey> cellKeys)
        {
            _cellKeys = cellKeys;
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var maybePath = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
            // A node outside any cell is rejected before the set is consulted.
            if (!maybePath.HasValue)
            {
                return false;
            }

            return _cellKeys.Contains(maybePath.Value.StructureKey);
        }

        #endregion ISyntaxNodeSelector

        #region Fields

        private readonly ImmutableHashSet<CellStructureKey> _cellKeys;

        #endregion Fields
    }
}

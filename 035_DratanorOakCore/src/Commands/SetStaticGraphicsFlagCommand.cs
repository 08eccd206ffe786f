using System.Collections.Immutable;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Command that requests applying a flag static graphics to cells within a <see cref="TableObject"/>.
    /// </summary>
    /// <param name="tableObjectKey">The key of the table object to modify.</param>
    /// <param name="cellKeys">The keys of the cells to apply the flag graphics to.</param>
    /// <param name="flagKey">The key of the flag to display.</param>
    public sealed class SetStaticGraphicsFlagCommand(PageObjectKey tableObjectKey, ImmutableHashSet<CellStructureKey> cellKeys, Key flagKey)
    {
        /// <summary>The keys of the cells to apply the flag graphics to.</summary>
        public ImmutableHashSet<CellStructureKey> CellKeys { get; } = cellKeys;
        /// <summary>The key of the flag to display.</summary>
        public Key FlagKey { get; } = flagKey;
        /// <summary>The key of the table object to modify.</summary>
        public PageObjectKey TableObjectKey { get; } = tableObjectKey;
    }
}

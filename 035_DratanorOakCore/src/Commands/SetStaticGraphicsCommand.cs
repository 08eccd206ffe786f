using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Command that requests setting custom static graphics for cells within a <see cref="TableObject"/>.
    /// </summary>
    /// <param name="tableObjectKey">The key of the table object to modify.</param>
    /// <param name="cellKeys">The keys of the cells to apply the graphics to.</param>
    /// <param name="graphics">The static graphics to apply.</param>
    public sealed class SetStaticGraphicsCommand(PageObjectKey tableObjectKey, ImmutableHashSet<CellStructureKey> cellKeys, IStaticCellGraphics graphics)
    {
        /// <summary>The static graphics to apply.</summary>
        public IStaticCellGraphics Graphics { get; } = graphics ?? throw new ArgumentNullException(nameof(graphics));
        /// <summary>The keys of the cells to apply the graphics to.</summary>
        public ImmutableHashSet<CellStructureKey> CellKeys { get; } = cellKeys;
        /// <summary>The key of the table object to modify.</summary>
        public PageObjectKey TableObjectKey { get; } = tableObjectKey;
    }
}

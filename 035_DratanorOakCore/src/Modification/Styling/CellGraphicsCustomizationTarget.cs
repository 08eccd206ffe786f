/*
 * Defines a styling target for the graphics of a chosen set of cells. The selector pairs
 * GraphicsModeSelector with SpecificCellsSelector over the cell keys; it is built once and then
 * reused. Equality uses set equality, so the order in which keys were added does not matter.
 * Subset checks accept any GraphicsCustomizationTarget, and for another target of this type they
 * follow set inclusion: {A} is a subset of {A, B}, but not the reverse.
 */
namespace Dratanor.Oak.Core.Modification.Styling
{
    using Dratanor.Library.Serializable.Migrators;
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Oak.Core.SyntaxStructure.Selectors;
    using Dratanor.Oak.Core.Tables;
    using Dratanor.Serialization.Composites;
    using System;
    using System.Collections.Immutable;

    /// <summary>
    /// Target referring to the <see cref="PlotMarkerGraphicsAnnotation"/> of given cells.
    /// </summary>
    public sealed class CellGraphicsCustomizationTarget : IStaticCustomizationTarget
    {
        /// <summary>
        /// Cache for GetSelector, null until the first call builds it. CellKeySet cannot change, so
        /// the cached selector stays valid.
        /// </summary>
        private AllSelector _selector;

        /// <summary>
        /// Initializes new instance of the <see cref="CellGraphicsCustomizationTarget"/>. 
        /// </summary>
        /// <param name="cellKeys">The cells to target</param>
        public CellGraphicsCustomizationTarget(ImmutableHashSet<CellStructureKey> cellKeys)
        {
            this.CellKeySet = cellKeys;
        }

        /// <summary>
        /// Gets the target cells.
        /// </summary>
        public ImmutableHashSet<CellStructureKey> CellKeySet { get; }

        /// <inheritdoc/>
        public ISyntaxNodeSelector GetSelector()
            => this._selector
            ??= new AllSelector(
                new GraphicsModeSelector(),
                new SpecificCellsSelector(this.CellKeySet));

        /// <inheritdoc/>
        public bool IsSubsetOf(IStaticCustomizationTarget target)
            => target switch
            {
                GraphicsCustomizationTarget _ => true,
                CellGraphicsCustomizationTarget cell => this.CellKeySet.IsSubsetOf(cell.CellKeySet),
                _ => false,
            };

        /// <inheritdoc/>
        public bool Equals(IStaticCustomizationTarget other)
            => other is CellGraphicsCustomizationTarget cell && this.CellKeySet.SetEquals(cell.CellKeySet);

        /// <inheritdoc/>
        public override bool Equals(object obj)
            => obj is CellGraphicsCustomizationTarget cell && this.Equals(cell);

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            var hashCode = 738291;
            // XOR is order-independent, which matches the set-based Equals: {A, B} and {B, A} hash
            // alike, and an empty set hashes to the seed value.
            foreach (var key in this.CellKeySet)
            {
                hashCode ^= key.GetHashCode();
            }

            return hashCode;
        }

        public sealed class Serializer : CompositeSerializer<CellGraphicsCustomizationTarget>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
                // Index 0 held the cells as an ImmutableArray in older data. The current hash set
                // is stored at index 1.
                this.RegisterMigration<ImmutableArray<CellStructureKey>>(0);
                this.RegisterMember<ImmutableHashSet<CellStructureKey>>(1, nameof(CellKeySet));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Reads the old array from index 0 and stores it at index 1 as a hash set, so
                // duplicates collapse: [A, A, B] becomes {A, B}.
                message.Migrate<ImmutableArray<CellStructureKey>, ImmutableHashSet<CellStructureKey>>(
                    0,
                    1,
                    cellKeys => ImmutableHashSet.ToImmutableHashSet(cellKeys));
            }
        }
    }
}

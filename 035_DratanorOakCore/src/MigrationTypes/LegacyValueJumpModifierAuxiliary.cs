/*
 * Keeps a legacy value-jump auxiliary, identified by a key and two distinct indices, so stored
 * data containing it can still be read and compared. Applying it leaves the syntax package exactly
 * as it was.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes
{
    /// <summary>
    /// Legacy value jump modifier auxiliary. Leaves the syntax package unchanged.
    /// </summary>
    /// <remarks>
    /// This class is kept to support legacy serialized data.
    /// </remarks>
    [Obsolete("This class is kept to support migrations")]
    public sealed class LegacyValueJumpModifierAuxiliary : IModifierAuxiliary
    {
        /// <summary>
        /// Throws ArgumentException when both indices are equal. Any other pair is accepted,
        /// including negative values or a from index larger than the to index.
        /// </summary>
        public LegacyValueJumpModifierAuxiliary(
            ModifierAuxiliaryKey key,
            int fromIndex,
            int toIndex)
        {
            if (fromIndex == toIndex)
            {
                throw new ArgumentException("fromIndex must be different than toIndex");
            }

            Key = key;
            FromIndex = fromIndex;
            ToIndex = toIndex;
        }

        public AuxiliaryType AuxiliaryType => AuxiliaryType.StackedValueJump;

        public string Description => "Value jump";

        public int FromIndex { get; }

        public ModifierAuxiliaryKey Key { get; }

        public int ToIndex { get; }

        public ISyntaxPackage Apply(
            ISyntaxPackage package,
            PlotDefinitionProducer owner,
            IPlotSyntaxAnnotation plotAnnotation,
            ISyntaxNodeSelector plotNodeSelector,
            StaticPlotStyle plotStyle)
        {
            // No syntax nodes are added or changed, so the auxiliary has no effect on the produced
            // plot.
            return package;
        }

        /// <summary>
        /// Equal when it is the same instance, or another LegacyValueJumpModifierAuxiliary with the
        /// same key and both indices. Null or any other auxiliary type is unequal.
        /// </summary>
        public bool IsDataEqual(IModifierAuxiliary? other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is not LegacyValueJumpModifierAuxiliary o)
            {
                return false;
            }

            return
                Key == o.Key
                && FromIndex == o.FromIndex
                && ToIndex == o.ToIndex;
        }

        public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key)
        {
            // Builds the copy through the constructor, so it keeps the same indices and passes the
            // same distinct-index check.
            return new LegacyValueJumpModifierAuxiliary(key, FromIndex, ToIndex);
        }

        public sealed class Serializer : CompositeSerializer<LegacyValueJumpModifierAuxiliary>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                // Slots 0 to 2 fix the stored positions of the key, the from index and the to
                // index.
                RegisterMember<ModifierAuxiliaryKey>(0, nameof(Key));
                RegisterMember<int>(1, nameof(FromIndex));
                RegisterMember<int>(2, nameof(ToIndex));
            }
        }
    }
}

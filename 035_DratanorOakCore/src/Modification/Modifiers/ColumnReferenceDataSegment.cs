using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Represents a data segment that references a specific column within the dataset, allowing
    ///     modifiers to access and transform column-level data.
    /// </summary>
    public sealed class ColumnReferenceDataSegment : IDataSegment, IKeySource<DataSegmentKey>
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ColumnReferenceDataSegment"/> class.
        /// </summary>
        /// <param name="key">The identifier key for this data segment.</param>
        /// <param name="referenceKey">The key reference denoting the target column.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="referenceKey"/> is <see langword="null"/>.
        /// </exception>
        public ColumnReferenceDataSegment(
            DataSegmentKey key,
            ModableValue<DataDimensionKey> referenceKey)
        {
            // The key is a struct, so it needs no null check.
            Key = key;
            // Null is rejected; whether the reference is Manual or Automatic is decided later,
            // when DataModifier builds its nodes.
            ReferenceKey = referenceKey ?? throw new ArgumentNullException(nameof(referenceKey));
        }

        #endregion
        #region Interface Implementations

        /// <inheritdoc />
        public DataSegmentKey Key { get; }

        #endregion
        #region Public API

        /// <summary>
        ///     Gets the modable value container referencing the target column dimension key.
        /// </summary>
        public ModableValue<DataDimensionKey> ReferenceKey { get; }

        #endregion
        #region Interface Methods

        /// <inheritdoc />
        public bool IsDataEqual(IDataSegment other)
        {
            // The key must match too, so two segments pointing at the same column with different
            // keys are not equal.
            return other is ColumnReferenceDataSegment otherSegment
                && Key == otherSegment.Key
                && ReferenceKey.IsDataEqual(otherSegment.ReferenceKey);
        }

        /// <inheritdoc />
        public IDataSegment WithKey(DataSegmentKey key) =>
            new ColumnReferenceDataSegment(key, ReferenceKey);

        /// <summary>
        ///     Creates a new instance with the specified reference key.
        /// </summary>
        /// <param name="referenceKey">The new reference key.</param>
        /// <returns>
        ///     A new instance with the specified reference key, or the current instance
        ///     if the reference keys are identical.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="referenceKey"/> is <see langword="null"/>.
        /// </exception>
        public ColumnReferenceDataSegment WithReferenceKey(ModableValue<DataDimensionKey> referenceKey)
        {
            // Thrown before the comparison below, which would otherwise receive null.
            if (referenceKey is null)
            {
                throw new ArgumentNullException(nameof(referenceKey));
            }

            // Compared by data, not by reference, so an equal but distinct value returns this and
            // keeps the current key.
            if (ReferenceKey.IsDataEqual(referenceKey))
            {
                return this;
            }

            return new ColumnReferenceDataSegment(Key, referenceKey);
        }

        #endregion
        #region Serializers/Deserializers

        /// <summary>
        /// Loading skips the constructor, so the null check on ReferenceKey does not run on load.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<ColumnReferenceDataSegment>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember<DataSegmentKey>(0u, "Key");
                RegisterMember<ModableValue<DataDimensionKey>>(1u, "ReferenceKey");
            }
        }

        #endregion
    }
}

using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Represents a data segment that references a specific row within the underlying dataset,
    ///     allowing modifiers to resolve and access dynamic row-based data during processing.
    /// </summary>
    public sealed class RowReferenceDataSegment : IDataSegment, IKeySource<DataSegmentKey>
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RowReferenceDataSegment"/> class.
        /// </summary>
        /// <param name="key">The identifier key for this data segment.</param>
        /// <param name="referenceKey">The key reference denoting the target row.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="referenceKey"/> is <see langword="null"/>.
        /// </exception>
        public RowReferenceDataSegment(
            DataSegmentKey key,
            ModableValue<DataDimensionKey> referenceKey)
        {
            // The key is a struct, so it needs no null check.
            Key = key;
            // Null is rejected; the Manual or Automatic mode is resolved later, when DataModifier
            // builds its nodes.
            ReferenceKey = referenceKey ?? throw new ArgumentNullException(nameof(referenceKey));
        }

        #endregion
        #region Interface Implementations

        /// <inheritdoc />
        public DataSegmentKey Key { get; }

        #endregion
        #region Public API

        /// <summary>
        ///     Gets the modable value container referencing the target row dimension key.
        /// </summary>
        public ModableValue<DataDimensionKey> ReferenceKey { get; }

        #endregion
        #region Interface Methods

        /// <inheritdoc />
        public bool IsDataEqual(IDataSegment other)
        {
            // Only another row segment can be equal; a column segment with the same key and
            // reference is not.
            return other is RowReferenceDataSegment otherSegment
                && Key == otherSegment.Key
                && ReferenceKey.IsDataEqual(otherSegment.ReferenceKey);
        }

        /// <inheritdoc />
        public IDataSegment WithKey(DataSegmentKey key) =>
            new RowReferenceDataSegment(key, ReferenceKey);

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
        public RowReferenceDataSegment WithReferenceKey(ModableValue<DataDimensionKey> referenceKey)
        {
            if (referenceKey is null)
            {
                throw new ArgumentNullException(nameof(referenceKey));
            }

            // Compared by data, so an equal value returns this and no new instance is created.
            if (ReferenceKey.IsDataEqual(referenceKey))
            {
                return this;
            }

            return new RowReferenceDataSegment(Key, referenceKey);
        }

        #endregion
        #region Serializers/Deserializers

        /// <summary>
        /// Loading skips the constructor, so the null check on ReferenceKey does not run on load.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<RowReferenceDataSegment>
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

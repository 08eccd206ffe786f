using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Represents a data segment that indicates its value should be inherited from the context
    ///     level.
    /// </summary>
    public sealed class InheritDatSegment : IDataSegment, IKeySource<DataSegmentKey>
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="InheritDatSegment"/> class.
        /// </summary>
        /// <param name="key">The identifier key of this data segment.</param>
        public InheritDatSegment(DataSegmentKey key)
        {
            // Only a key is stored; DataModifier maps this segment to the shared inherit pointer.
            Key = key;
        }

        #endregion
        #region Interface Implementations

        /// <inheritdoc />
        public DataSegmentKey Key { get; }

        /// <inheritdoc />
        public bool IsDataEqual(IDataSegment other)
        {
            // Any two inherit segments with the same key are equal.
            return other is InheritDatSegment otherSegment
                && Key == otherSegment.Key;
        }

        /// <inheritdoc />
        public IDataSegment WithKey(DataSegmentKey key) => new InheritDatSegment(key);

        #endregion
        #region Serializers/Deserializers

        /// <summary>
        /// Only the key is saved, under id 0.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<InheritDatSegment>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember<DataSegmentKey>(0u, "Key");
            }
        }

        #endregion
    }
}

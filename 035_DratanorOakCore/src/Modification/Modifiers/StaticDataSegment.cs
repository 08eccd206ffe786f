using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Represents a semantic data segment containing a static text value.
    /// </summary>
    public sealed class StaticDataSegment : IDataSegment, IKeySource<DataSegmentKey>
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="StaticDataSegment"/> class.
        /// </summary>
        /// <param name="key">The identifier key of this data segment.</param>
        /// <param name="text">The static text contained within this segment.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="text"/> is <see langword="null"/>.
        /// </exception>
        public StaticDataSegment(DataSegmentKey key, string text)
        {
            // The key is a value type and is never null, so only the text needs a check.
            Key = key;
            // An empty string is accepted; only null is rejected.
            Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        #endregion
        #region Interface Implementations

        /// <inheritdoc />
        public DataSegmentKey Key { get; }

        #endregion
        #region Public API

        /// <summary>
        ///     Gets the static text contained within this segment.
        /// </summary>
        public string Text { get; }

        #endregion
        #region Interface Methods

        /// <inheritdoc />
        public bool IsDataEqual(IDataSegment other)
        {
            // Equal only when the other segment is also static and both key and text match; text
            // compares ordinally with case.
            return other is StaticDataSegment otherSegment
                && Key == otherSegment.Key
                && Text == otherSegment.Text;
        }

        /// <inheritdoc />
        public IDataSegment WithKey(DataSegmentKey key) => new StaticDataSegment(key, Text);

        #endregion
        #region Serializers/Deserializers

        /// <summary>
        /// Loading skips the constructor, so a null Text in saved data is not rejected here.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<StaticDataSegment>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember<DataSegmentKey>(0u, "Key");
                RegisterMember<string>(1u, "Text");
            }
        }

        #endregion
    }
}

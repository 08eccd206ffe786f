using System;
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Represents a unique identifier of a data segment.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public struct DataSegmentKey : IEquatable<DataSegmentKey>
    {
        #region Static & Constants

        /// <summary>
        ///     Gets an empty data segment key.
        /// </summary>
        public static DataSegmentKey Empty => new(Guid.Empty);

        /// <summary>
        ///     Creates a new unique data segment key.
        /// </summary>
        /// <returns>A new unique data segment key.</returns>
        public static DataSegmentKey CreateUnique() => new(Guid.NewGuid());

        #endregion
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataSegmentKey"/> struct
        ///     with the specified <see cref="Guid"/> identifier.
        /// </summary>
        /// <param name="id">The <see cref="Guid"/> identifier for the data segment key.</param>
        public DataSegmentKey(Guid id)
        {
            // Any Guid is accepted, including Guid.Empty, which is the same key as Empty.
            Id = id;
        }

        #endregion
        #region Public API

        #pragma warning disable 1591

        public Guid Id { get; }

        #pragma warning restore 1591

        #endregion
        #region Private Properties

        /// <summary>
        /// Shown by the DebuggerDisplay attribute on this struct.
        /// </summary>
        private string DebuggerDisplay => $"DataSegmentKey = {Id}";

        #endregion
        #region Interface Implementations

        #pragma warning disable 1591

        /// <summary>
        /// Equality and the hash both use only Id, so the two stay consistent.
        /// </summary>
        public bool Equals(DataSegmentKey other) =>
            Id.Equals(other.Id);

        /// <summary>
        /// A boxed key of another type, or null, is never equal.
        /// </summary>
        public override bool Equals(object? obj) =>
            obj is DataSegmentKey key
            && Equals(key);

        public override int GetHashCode() =>
            Id.GetHashCode();

        #pragma warning restore 1591

        #endregion
        #region Overridden Members

        #pragma warning disable 1591

        public override string ToString() => Id.ToString();

        #pragma warning restore 1591

        #endregion
        #region Operators

        #pragma warning disable 1591

        public static bool operator ==(DataSegmentKey x, DataSegmentKey y) =>
            x.Equals(y);

        public static bool operator !=(DataSegmentKey x, DataSegmentKey y) =>
            !(x == y);

        #pragma warning restore 1591

        #endregion
        #region Serializers/Deserializers

        /// <summary>
        /// Id is saved as member 0; the constructor is skipped on load.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<DataSegmentKey>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember<Guid>(0u, "Id");
            }
        }

        #endregion
    }
}

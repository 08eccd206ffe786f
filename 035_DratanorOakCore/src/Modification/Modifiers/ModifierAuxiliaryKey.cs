using System.Diagnostics;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Acts as a key for a modifier.
    ///     This value can be used for modifiers and other entities that need a unique identifier.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public struct ModifierAuxiliaryKey : IEquatable<ModifierAuxiliaryKey>
    {
        /// <summary>
        ///     Returns an empty modifier key.
        /// </summary>
        public static ModifierAuxiliaryKey Empty => new(Guid.Empty);
        #region Methods
        /// <summary>
        ///     Creates a unique modifier key.
        /// </summary>
        /// <returns>Modifier key.</returns>
        public static ModifierAuxiliaryKey CreateUnique() => new(Guid.NewGuid());
        #endregion
        #region Constructor
        /// <summary>
        ///     Performs the construction of <see cref="ModifierAuxiliaryKey"/>.
        /// </summary>
        /// <param name="id">Key.</param>
        public ModifierAuxiliaryKey(Guid id)
        {
            Id = id;
        }
        #endregion

        /// <summary>
        /// Shown in the debugger instead of the bare struct.
        /// </summary>
        private string DebuggerDisplay => $"ModifierAuxiliaryKey = {Id}";

        /// <summary>
        ///     Gets the key.
        /// </summary>
        public Guid Id { get; }

        /// <inheritdoc />
        public readonly bool IsEmpty => Id.Equals(Guid.Empty);
        #region Equality Implementation

        /// <inheritdoc />
        public readonly bool Equals(ModifierAuxiliaryKey other) => Id.Equals(other.Id);

        /// <inheritdoc />
        public override bool Equals(object? obj)
        => obj is ModifierAuxiliaryKey k
            && Equals(k);

        /// <inheritdoc />
        public override int GetHashCode() => Id.GetHashCode();
        #endregion

        /// <inheritdoc />
        public override string ToString() => Id.ToString();

        #region Operator
        /// <inheritdoc />
        public static bool operator ==(
            ModifierAuxiliaryKey x,
            ModifierAuxiliaryKey y
        ) => x.Equals(y);

        /// <inheritdoc />
        public static bool operator !=(
            ModifierAuxiliaryKey x,
            ModifierAuxiliaryKey y
        ) => !(x == y);
        #endregion
        #region Serializer

        /// <summary>
        ///     Serializes or deserializes <see cref="ModifierAuxiliaryKey" />
        ///     streams.
        /// </summary>
        public sealed class Serializer:
            CompositeSerializer<ModifierAuxiliaryKey>
        {
            /// <inheritdoc />
            protected override void Configure()
            {
                // Only the Guid is stored; the key is rebuilt from it without the constructor.
                SkipConstructor = true;
                RegisterMember<Guid>(0x000, nameof(Id));
            }
        }
        #endregion
    }
}

/*
 * Holds the width of an auxiliary shape whose height is left open, with a minimum of 55. Its
 * nested serializer stores Width as member 0 and supplies that default during migration.
 */
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes
{
    /// <summary>
    /// Creates a width only operating point based on composition data.
    /// </summary>
    /// <seealso cref="IAuxiliaryShapeSizeMode" />
    public sealed record AutoHeightSizeMode(double Width) : IAuxiliaryShapeSizeMode
    {
        public const double c_MinWidth = 55;

        /// <summary>
        /// Each access builds a new record at the minimum width. Since records compare by value,
        /// all such instances are equal.
        /// </summary>
        public static AutoHeightSizeMode Instance => new AutoHeightSizeMode(c_MinWidth);

        /// <summary>Auxiliary Shape argument serializer.</summary>
        public sealed class Serializer : CompositeSerializer<AutoHeightSizeMode>
        {
            /// <inheritdoc />
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<double>(0u, nameof(AutoHeightSizeMode.Width));
            }
            /// <inheritdoc />
            protected override void Migrate(IMigrationMessage message)
            {
                // Data lacking member 0 is read back with Width 55 rather than zero.
                message.SetMigrationDefaultValue(0u, c_MinWidth);
            }
        }
    }
}

using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Modifier for merging cells in a grid.
    /// </summary>
    public sealed class MergeCellModifier:
        IModifier, ISyntaxModifier
    {
        #region Default
        /// <summary>
        /// New instances merge by target, rows before columns.
        /// </summary>
        private static Lazy<MergeCellModifier> s_default
            = new(() => new MergeCellModifier(
                      ModifierCore.Create(),
                      MergeMode.ByTarget,
                      PrimaryMergeDirection.RowsThenColumns
                  )
            );
        /// <summary>
        ///     Gets an instance of the settings with default configuration.
        /// </summary>
        public static MergeCellModifier Default
        {
            get => s_default.Value;
        }
        #endregion

        #region Constructor
        private MergeCellModifier(
            ModifierCore modifierCore,
            MergeMode mode,
            PrimaryMergeDirection direction
        )
        {
            ModifierCore = modifierCore;
            Mode = mode;
            Direction = direction;
        }
        #endregion

        /// <inheritdoc />
        public FilterDomain AvailableDomains => FilterDomain.Cells;

        /// <summary>
        ///     Gets the primary direction in which cells should be considered for merging.
        /// </summary>
        public PrimaryMergeDirection Direction { get; }

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.MergeCells;

        /// <summary>
        ///     Gets the mode which determines when and how cells should be merged.
        /// </summary>
        public MergeMode Mode { get; }

        /// <inheritdoc />
        public ModifierCore ModifierCore { get; }

        #region Methods

        /// <inheritdoc />
        public ISyntaxPackage Apply(
            ISyntaxPackage package
        )
        {
            // The merging itself is done by the transformer on the cells the primary selector
            // picks; this modifier only passes its mode and direction.
            var primarySelector = ModifierCore.GetSelector();

            package = package.Transform(
                new MergeCellsTransformer(Mode, Direction),
                primarySelector
            );

            return package;
        }

        /// <inheritdoc />
        public bool IsDataEqual(IModifier other)
        {
            if(ReferenceEquals(this, other))
            {
                return true;
            }

            if(other is not MergeCellModifier that)
            {
                return false;
            }

            // Enum fields are compared first as the cheap check before the core comparison.
            return Mode == that.Mode
                   && Direction == that.Direction
                   && ModifierCore.IsDataEqual(that.ModifierCore);
        }

        /// <summary>
        ///     Creates a new instance of the merge cell modifier with the specified direction.
        /// </summary>
        /// <param name="direction">Direction.</param>
        /// <returns>Merge cell modifier.</returns>
        public MergeCellModifier WithDirection(
            PrimaryMergeDirection direction
        ) => direction == Direction
                ? this
                : new MergeCellModifier(ModifierCore, Mode, direction);

        /// <summary>
        ///     Creates a new instance of the merge cell modifier with the specified mode.
        /// </summary>
        /// <param name="mode">Mode.</param>
        /// <returns>Merge cell modifier.</returns>
        public MergeCellModifier WithMode(MergeMode mode) => mode == Mode
            ? this
            : new MergeCellModifier(ModifierCore, mode, Direction);

        /// <inheritdoc />
        public IModifier WithModifierCore(ModifierCore modifierCore) => new MergeCellModifier(modifierCore, Mode, Direction);
        #endregion
        #region Serializer

        /// <summary>
        ///     Serializes or deserializes <see cref="MergeCellModifier" />
        ///     streams.
        /// </summary>
        public sealed class Serializer:
            CompositeSerializer<MergeCellModifier>
        {
            /// <inheritdoc />
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<ModifierCore>(0x000, nameof(ModifierCore));
                RegisterMember<MergeMode>(0x001, nameof(Mode));
                RegisterMember<PrimaryMergeDirection>(0x002, nameof(Direction));
            }

            /// <inheritdoc />
            protected override void Migrate(IMigrationMessage message)
            {
                // These defaults fill streams that lack the fields. Such streams get
                // SimilarValues, unlike ByTarget used for new instances, so loaded rules keep the
                // merge behaviour they were saved with.
                message.SetMigrationDefaultValue(0x001, MergeMode.SimilarValues);
                message.SetMigrationDefaultValue(0x002, PrimaryMergeDirection.RowsThenColumns);
            }
        }
        #endregion
    }
}

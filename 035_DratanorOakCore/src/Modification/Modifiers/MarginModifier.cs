/*
 * Immutable margin settings for graphics and text. Apply writes a margin property on the
 * modifier's own targets, but only when the margin is in Manual mode; otherwise it returns the
 * package unchanged. WithMargin and WithModifierCore return new instances. The nested Serializer
 * reads older streams that stored a plain Thickness under id 0x001 and moves that value into the
 * modable margin under id 0x002.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Settings for the margin.
    /// </summary>
    public sealed class MarginModifier:
        IModifier, ISyntaxModifier
    {
        /// <summary>
        /// Inherit mode with value 4, so Default writes no margin; internal, so other types in this
        /// assembly can reuse it.
        /// </summary>
        internal static readonly ModableValue<Thickness> DefaultMargin = ModableValue<Thickness>.Inherit(4);


        #region Default
        /// <summary>
        /// Built once on first access and shared by every caller of Default.
        /// </summary>
        private static Lazy<MarginModifier> s_default
            = new(() => new MarginModifier(
                      ModifierCore.Create(),
                      DefaultMargin
                  )
            );
        /// <summary>
        ///     Gets an instance of the settings with default configuration.
        /// </summary>
        public static MarginModifier Default
        {
            get => s_default.Value;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Stores both values as given, without null checks.
        /// </summary>
        private MarginModifier(
            ModifierCore modifierCore,
            ModableValue<Thickness> margin
        )
        {
            ModifierCore = modifierCore;
            Margin = margin;
        }
        #endregion

        /// <inheritdoc />
        public FilterDomain AvailableDomains
            => FilterDomain.Graphics
               | FilterDomain.Text;

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.MarginSpacing;

        /// <summary>
        ///     Gets the margin. (left, top, right, bottom)
        /// </summary>
        public ModableValue<Thickness> Margin { get; }

        /// <inheritdoc />
        public ModifierCore ModifierCore { get; }

        #region Methods

        /// <inheritdoc />
        public ISyntaxPackage Apply(
            ISyntaxPackage package
        )
        {
            // Unlike LogoModifier, the margin goes onto the modifier's own targets rather than
            // onto an injected node.
            var primarySelector = ModifierCore.GetSelector();

            // Margin

            if(Margin.Mode == SettingMode.Manual)
            {
                // Example: Manual(2) writes a margin of 2; Inherit(4) falls through and changes
                // nothing.
                return package.SetProperty<MarginProperty, Thickness>(Margin.Value, primarySelector, PropertyOrigin.Modifier);
            }

            // In any mode other than Manual the package is returned unchanged.
            return package;
        }

        /// <inheritdoc />
        public bool IsDataEqual(IModifier other)
        {
            // Same reference is equal without comparing members.
            if(ReferenceEquals(this, other))
            {
                return true;
            }

            // Any other modifier type, or null, is never equal.
            if(other is not MarginModifier that)
            {
                return false;
            }

            // Equal only when both the core and the margin match by data.
            return ModifierCore.IsDataEqual(that.ModifierCore)
                   && Margin.IsDataEqual(that.Margin);
        }

        /// <summary>
        ///     Creates a new instance of the margin modifier with the specified margin.
        /// </summary>
        /// <param name="margin">Margin.</param>
        /// <returns>Margin modifier.</returns>
        public MarginModifier WithMargin(ModableValue<Thickness> margin) => new(ModifierCore, margin);

        /// <inheritdoc />
        public IModifier WithModifierCore(ModifierCore modifierCore) => new MarginModifier(modifierCore, Margin);
        #endregion
        #region Serializer

        /// <summary>
        ///     Serializes or deserializes <see cref="MarginModifier" />
        ///     streams.
        /// </summary>
        public sealed class Serializer: CompositeSerializer<MarginModifier>
        {
            /// <inheritdoc />
            protected override void Configure()
            {
                // The constructor is skipped on read.
                SkipConstructor = true;
                RegisterMember<ModifierCore>(0x000, nameof(ModifierCore));
                // Id 0x001 is registered only as a migration source of type Thickness, not as a
                // property.
                RegisterMigration<Thickness>(0x001);
                RegisterMember<ModableValue<Thickness>>(0x002, nameof(Margin));
            }

            /// <inheritdoc />
            protected override void Migrate(IMigrationMessage message)
            {
                // Migration only runs when the stream has no value for 0x002. The old value is
                // then wrapped as Manual, so a stream holding Thickness 2 at 0x001 becomes
                // Manual(2) and Apply writes that margin.
                if(!message.IsExplicitlySet(0x002))
                {
                    var oldValue = message.GetMemberValue<Thickness>(0x001);
                    message.OverwriteValue(0x002, ModableValue<Thickness>.Manual(oldValue));
                }
            }
        }
        #endregion
    }
}

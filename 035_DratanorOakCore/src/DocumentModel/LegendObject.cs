/*
 * Represents a legend as an immutable page object that keeps its own key, the key of a linked page
 * object, a modifier key, a position, modifiers, tags and localization info. Every With method
 * returns a new instance that copies all the other fields. The nested serializer assigns member
 * ids 0 to 8. Its Migrate step rebuilds the current modifier and localization members from older
 * stored forms and supplies a tag collection when stored data has none. Equality compares all
 * seven stored values.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel
{
    public sealed class LegendObject : IModifiablePageObject, ISyntaxNodeProducer
    {
        /// <summary>
        /// Replaced by ChartLegendObject; This class is kept for backward compatibility.
        /// </summary>
        [Obsolete("Replaced by ChartLegendObject; This class is kept for backward compatibility.")]
        public LegendObject(
            PageObjectKey key, PageObjectKey linkedPageObjectKey, ModifierKey modifierKey, IPositionDefinition position,
            ModifierCollection modifiers, TagCollection tagCollection, Dratanor.Data.Localization.LocalizationInfo localizationInfo)
        {
            // Only position and tagCollection are null-checked, with ArgumentNullException; the
            // other arguments are stored unchanged.
            Key = key;
            LinkedPageObjectKey = linkedPageObjectKey;
            ModifierKey = modifierKey;
            Position = position ?? throw new ArgumentNullException(nameof(position));
            Modifiers = modifiers;
            TagCollection = tagCollection ?? throw new ArgumentNullException(nameof(tagCollection));
            LocalizationInfo = localizationInfo;
        }

        /// <summary>
        /// Creates a legend with no position, no modifiers and a fresh empty tag collection, so
        /// only the keys and localization have to be supplied.
        /// </summary>
        public static LegendObject Create(PageObjectKey pageObjectKey, PageObjectKey linkedPageObjectKey,
            ModifierKey modifierKey, Dratanor.Data.Localization.LocalizationInfo localizationInfo)
            => new(pageObjectKey, linkedPageObjectKey, modifierKey, EmptyPositionDefinition.Create(),
                ModifierCollection.Empty, DocumentModel.TagCollection.Create(),
                localizationInfo);

        /// <summary>
        /// Member ids are written to stored data, so an existing id keeps the same meaning; older
        /// forms are kept as migration-only ids instead of being renumbered.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<LegendObject>
        {
            protected override void Configure()
            {
                base.SkipConstructor = true;
                base.RegisterMember<PageObjectKey>(0u, "Key");
                base.RegisterMember<PageObjectKey>(1u, "LinkedPageObjectKey");
                base.RegisterMember<ModifierKey>(2u, "ModifierKey");
                base.RegisterMember<IPositionDefinition>(3u, "Position");
                // Id 4 holds the older modifier list as a plain ImmutableArray, which is read only
                // during migration to build member 5.
                base.RegisterMigration<ImmutableArray<IModifier>>(4u);
                base.RegisterMember<ModifierCollection>(5u, "Modifiers");
                base.RegisterMember<TagCollection>(6u, "TagCollection");
                // Id 7 holds the older optional localization, which Migrate converts into the
                // required member 8.
                base.RegisterMigration<Maybe<Dratanor.Data.Localization.LocalizationInfo>>(7u);
                base.RegisterMember<Dratanor.Data.Localization.LocalizationInfo>(8u, "LocalizationInfo");
            }

            /// <summary>
            /// Migrate runs the three migrations in a fixed order: modifiers, then tags, then
            /// localization. Because the localization branch can return early, anything placed
            /// after it would be skipped for data that already stores member 8.
            /// </summary>
            protected override void Migrate(IMigrationMessage message)
            {
                uint num = 4u;
                uint num2 = 5u;
                // Member 5 is built only when stored data lacks it. For example, data that stores
                // two modifiers under id 4 ends up with a two-item ModifierCollection under id 5.
                if (!message.IsExplicitlySet(num2))
                {
                    ModifierCollection modifierCollection = new(message.GetMemberValue<ImmutableArray<IModifier>>(num));
                    message.OverwriteValue(num2, modifierCollection);
                }

                // Stored data with no tag member receives an empty collection, which matches what
                // Create produces.
                message.SetMigrationDefaultValue(6u, TagCollection.Create());

                // Data that already stores the current localization member needs no conversion.
                if (message.IsExplicitlySet(8u))
                {
                    return;
                }

                // With neither localization form stored, the culture of the thread running the
                // migration is used. The migrated value therefore depends on that machine's
                // culture setting.
                if (!message.IsExplicitlySet(7u))
                {
                    message.OverwriteValue(8u, Dratanor.Data.Localization.LocalizationInfo.FromCulture(System.Globalization.CultureInfo.CurrentCulture));
                    return;
                }

                // An explicitly stored but empty Maybe also falls back to the current culture, so
                // member 8 is always set after this method.
                Maybe<Dratanor.Data.Localization.LocalizationInfo> memberValue = message.GetMemberValue<Maybe<Dratanor.Data.Localization.LocalizationInfo>>(7u);
                if (memberValue.HasValue)
                {
                    message.OverwriteValue(8u, memberValue.Value);
                }
                else
                {
                    message.OverwriteValue(8u, Dratanor.Data.Localization.LocalizationInfo.FromCulture(System.Globalization.CultureInfo.CurrentCulture));
                }
            }
        }

        /// <summary>
        /// The icon and the name are fixed values and are not part of equality or hashing.
        /// </summary>
        public AbstractIcons Icon => AbstractIcons.Legend;
        public PageObjectKey Key { get; }
        public PageObjectKey LinkedPageObjectKey { get; }
        public Dratanor.Data.Localization.LocalizationInfo LocalizationInfo { get; }
        public ModifierKey ModifierKey { get; }
        public ModifierCollection Modifiers { get; }
        public string Name => "Legend";
        public IPositionDefinition Position { get; }
        public TagCollection TagCollection { get; }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through an IPageObject reference. It
        /// keeps every field except the key, which makes it possible to produce a copy under a new
        /// identity.
        /// </summary>
        IPageObject IPageObject.WithKey(PageObjectKey key)
        {
            return new LegendObject(key, LinkedPageObjectKey, ModifierKey, Position, Modifiers, TagCollection, LocalizationInfo);
        }

        public bool Equals(IPageObject? other)
        {
            return other is LegendObject other2 && Equals(other2);
        }

        public bool Equals(LegendObject? other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Modifiers and tags are compared with IsDataEqual, and the remaining members with ==
            // or Equals. This makes two separately built legends with the same content equal, not
            // only the same instance.
            return other != null && other.Key == Key
                && other.LinkedPageObjectKey == LinkedPageObjectKey
                && other.LocalizationInfo.Equals(LocalizationInfo)
                && other.ModifierKey.Equals(ModifierKey)
                && other.Modifiers.IsDataEqual(Modifiers)
                && other.Position.Equals(Position)
                && other.TagCollection.IsDataEqual(TagCollection);
        }

        public override bool Equals(object? obj)
        {
            return obj is LegendObject other && Equals(other);
        }

        public override int GetHashCode()
        {
            HashCode hashCode = default(HashCode);
            hashCode.Add(Key);
            hashCode.Add(LinkedPageObjectKey);
            hashCode.Add(LocalizationInfo);
            hashCode.Add(ModifierKey);
            hashCode.Add(Modifiers);
            hashCode.Add(Position);
            hashCode.Add(TagCollection);

            return hashCode.ToHashCode();
        }

        /// <summary>
        /// Data equality for legends is the same as full equality. Any IPageObject that is not a
        /// LegendObject compares as unequal.
        /// </summary>
        public bool IsDataEqual(IPageObject? other)
        {
            return Equals(other);
        }

        public IPageObject WithLocalizationInfo(Dratanor.Data.Localization.LocalizationInfo localizationInfo)
        {
            return new LegendObject(Key, LinkedPageObjectKey, ModifierKey, Position, Modifiers, TagCollection, localizationInfo);
        }

        /// <summary>
        /// WithModifiers and WithTagCollection return IModifiablePageObject, so callers can keep
        /// chaining modifier edits without casting.
        /// </summary>
        public IModifiablePageObject WithModifiers(ModifierCollection modifiers)
        {
            return new LegendObject(Key, LinkedPageObjectKey, ModifierKey, Position, modifiers, TagCollection, LocalizationInfo);
        }

        public IPageObject WithPosition(IPositionDefinition position)
        {
            return new LegendObject(Key, LinkedPageObjectKey, ModifierKey, position, Modifiers, TagCollection, LocalizationInfo);
        }

        public IModifiablePageObject WithTagCollection(TagCollection tagCollection)
        {
            return new LegendObject(Key, LinkedPageObjectKey, ModifierKey, Position, Modifiers, tagCollection, LocalizationInfo);
        }
    }
}

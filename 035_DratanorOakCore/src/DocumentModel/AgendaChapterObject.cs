/*
 * Models one agenda chapter as an immutable page object whose members change only through With
 * methods, each returning a new record and leaving the original untouched. Chapter texts and the
 * chapter level live in the nested AgendaChapterData payload. Equality rests on the record's
 * built-in member-wise comparison, which the IPageObject overloads forward to. The nested
 * Serializer stores each member under a fixed numeric slot. When it reads older payloads, it
 * defaults IncludePositioning to true and, if no Version was stored, rebuilds Version from a
 * legacy RenderSvg flag.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// Represents a single agenda chapter.
/// </summary>
/// <param name="Key">identifier</param>
/// <param name="Data">data</param>
/// <param name="Position">placement / sizing within the page</param>
/// <param name="Modifiers">Modifiers, currently primary used for render properties in headless environments</param>
/// <param name="TagCollection">tag / metadata container</param>
/// <param name="LocalizationInfo">localization information</param>
/// <param name="Version">version</param>
/// <param name="IncludePositioning">Whether this object should be considered included in page positioning.</param>
public sealed record AgendaChapterObject(
    PageObjectKey Key,
    AgendaChapterData Data,
    IPositionDefinition Position,
    ModifierCollection Modifiers,
    TagCollection TagCollection,
    LocalizationInfo LocalizationInfo,
    ObjectVersion Version,
    bool IncludePositioning)
    : IAgendaPageObject, ISyntaxNodeProducer, IVersionedObject
{
    /// <summary>
    /// Create stamps this version onto every new chapter; ObjectVersion.Empty means no version
    /// flags are enabled.
    /// </summary>
    public static readonly ObjectVersion CurrentVersion = ObjectVersion.Empty;

    /// <summary>
    /// Factory method to create an empty chapter object attached to a specific <paramref name="key"/> and mandatory
    /// <paramref name="chapterLevel"/>.
    /// </summary>
    public static AgendaChapterObject Create(PageObjectKey key, ChapterLevel chapterLevel, LocalizationInfo localizationInfo) => new(
        Key: key,
        Data: AgendaChapterData.CreateEmpty(chapterLevel),
        Position: EmptyPositionDefinition.Create(),
        Modifiers: ModifierCollection.Empty,
        TagCollection: TagCollection.Create(),
        localizationInfo,
        CurrentVersion,
        IncludePositioning: true);

    /// <inheritdoc/>
    public AbstractIcons Icon => default;

    /// <inheritdoc/>
    public string Name => "Agenda (Chapter)";

    #region IPageObject Members

    /// <summary>
    /// Forwards to the record's member-wise Equals, so two chapters match only when key, data,
    /// position, modifiers, tags, localization, version and IncludePositioning all compare equal;
    /// null or any other IPageObject type gives false.
    /// </summary>
    public bool Equals(IPageObject? other) => other is AgendaChapterObject o && Equals(o);

    /// <summary>
    /// Data equality is the same full comparison as Equals, so Key and Position take part as well.
    /// </summary>
    public bool IsDataEqual(IPageObject? other) => Equals(other);

    /// <inheritdoc/>
    public override string ToString() => $"AgendaChapterObject [Key: {Key}]";

    #endregion

    #region IPageObject Methods

    /// <inheritdoc/>
    IPageObject IPageObject.WithKey(PageObjectKey pageObjectKey) => this with {Key = pageObjectKey};

    /// <inheritdoc/>
    IPageObject IPageObject.WithLocalizationInfo(LocalizationInfo localInfo) => this with {LocalizationInfo = localInfo};

    /// <inheritdoc/>
    IPageObject IPageObject.WithPosition(IPositionDefinition position) => this with {Position = position};

    #endregion

    #region IModifiable Methods

    /// <inheritdoc/>
    IModifiablePageObject IModifiablePageObject.WithTagCollection(TagCollection tags) => WithTagCollection(tags);

    #endregion

    #region IAgendaPageObject Methods

    /// <summary>
    /// Replaces the whole payload, chapter level included; there is no narrower setter for a single
    /// text or for the level alone.
    /// </summary>
    public AgendaChapterObject WithData(AgendaChapterData data) => this with {Data = data};

    /// <inheritdoc/>
    public IAgendaPageObject WithIncludePositioning(bool includePositioning) => this with {IncludePositioning = includePositioning};

    #endregion

    #region IModifiablePageObject

    /// <inheritdoc/>
    IModifiablePageObject IModifiablePageObject.WithModifiers(ModifierCollection modifiers) => WithModifiers(modifiers);

    /// <summary>
    /// Unlike the explicit interface versions, this overload returns the concrete type, so callers
    /// can chain further With calls without casting.
    /// </summary>
    public AgendaChapterObject WithModifiers(ModifierCollection modifers) => this with {Modifiers = modifers};

    /// <summary>
    /// Wraps the given modifiers in a new ModifierCollection and replaces the current modifiers
    /// rather than adding to them.
    /// </summary>
    public AgendaChapterObject WithModifiers(params ImmutableArray<IModifier> modifers) => WithModifiers(ModifierCollection.Create(modifers));

    #endregion

    #region IModifiablePageObject Methods

    public AgendaChapterObject WithTagCollection(TagCollection tags) => this with {TagCollection = tags};

    #endregion

    #region IVersionedObject Methods

    /// <summary>
    /// Lets callers set version flags directly, for example the RenderSvg flag that Migrate derives
    /// for older payloads.
    /// </summary>
    public AgendaChapterObject WithVersion(ObjectVersion version) => this with {Version = version};

    #endregion

    #region Serializer

    /// <summary>
    /// Serializer for <see cref="AgendaChapterObject"/>
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AgendaChapterObject>
    {
        /// <summary>
        /// Slot numbers tie each member to its stored position, and Migrate refers to slots 6, 7
        /// and 8 by number, so any renumbering here must be mirrored there.
        /// </summary>
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<PageObjectKey>(0, nameof(Key));
            RegisterMember<AgendaChapterData>(1, nameof(Data));
            RegisterMember<IPositionDefinition>(2, nameof(Position));
            RegisterMember<TagCollection>(3, nameof(TagCollection));
            RegisterMember<ModifierCollection>(4, nameof(Modifiers));
            RegisterMember<LocalizationInfo>(5, nameof(LocalizationInfo));
            RegisterMember<bool>(6, nameof(IncludePositioning));
            // Slot 7 is a migration source, not a property: it holds the legacy
            // AgendaChapterObjectVersion that Migrate reads to build Version.
            RegisterMigration<AgendaChapterObjectVersion>(7);
            RegisterMember<ObjectVersion>(8, nameof(Version));
        }

        /// <summary>
        /// Runs when stored data is read and fills in the slots that older payloads lack.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // Payloads without slot 6 get IncludePositioning = true, the same value Create uses
            // for new chapters.
            message.SetMigrationDefaultValue(6, true);
            // Version is rebuilt only when slot 8 was never stored; a stored Version is kept as it
            // is.
            if (message.IsExplicitlySet(8) is false)
            {
                var migratedVersion = ObjectVersion.Empty;
                // The IsExplicitlySet check comes first, so the legacy value is read only when
                // slot 7 exists. Example: slot 7 with RenderSvg true gives Empty with RenderSvg
                // enabled; a missing slot 7, or RenderSvg false, leaves the version Empty.
                if (message.IsExplicitlySet(7) && message.GetMemberValue<AgendaChapterObjectVersion>(7).RenderSvg)
                    migratedVersion = migratedVersion.Enable(ObjectVersionFlag.RenderSvg);

                // Writes the rebuilt version into slot 8, so the deserialized object receives it
                // as Version.
                message.OverwriteValue(8, migratedVersion);
            }
        }
    }
    #endregion
}

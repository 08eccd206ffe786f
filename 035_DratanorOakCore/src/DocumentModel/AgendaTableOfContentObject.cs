/*
 * Represents the agenda's table of contents as an immutable page object. Unlike a chapter it has
 * no data payload, only key, position, modifiers, tags, localization, version and the positioning
 * flag. It is a hand-written class rather than a record, so each With method calls the private
 * constructor with every field copied and one replaced, and equality and hashing are written out
 * by hand. The nested Serializer works like the chapter serializer: fixed numeric slots,
 * IncludePositioning defaulting to true, and Version derived from a legacy RenderSvg flag when
 * none was stored.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Library.Meta;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

public sealed class AgendaTableOfContentObject :
    IAgendaPageObject,
    ISyntaxNodeProducer,
    IVersionedObject,
    IEquatable<AgendaTableOfContentObject>
{
    /// <summary>
    /// Create stamps this version onto every new instance; Empty means no version flags are
    /// enabled.
    /// </summary>
    public static readonly ObjectVersion CurrentVersion = ObjectVersion.Empty;

    /// <summary>
    /// A new table of contents starts with an empty position, no modifiers, a fresh tag collection
    /// and IncludePositioning set to true.
    /// </summary>
    public static AgendaTableOfContentObject Create(PageObjectKey key, LocalizationInfo localizationInfo) => new(
        key,
        position: EmptyPositionDefinition.Create(),
        modifiers: ModifierCollection.Empty,
        tagCollection: TagCollection.Create(),
        localizationInfo,
        CurrentVersion,
        includePositioning: true);

    /// <summary>
    /// Outside this class, instances come only from Create, the With methods or the serializer. The
    /// argument order puts Version before includePositioning, and each With call passes all seven
    /// values in this order. A new field must be threaded through every With method and Equals.
    /// </summary>
    private AgendaTableOfContentObject(
        PageObjectKey key,
        IPositionDefinition position,
        ModifierCollection modifiers,
        TagCollection tagCollection,
        LocalizationInfo localizationInfo,
        ObjectVersion version,
        bool includePositioning)
    {
        Key = key;
        Position = position;
        Modifiers = modifiers;
        TagCollection = tagCollection;
        LocalizationInfo = localizationInfo;
        Version = version;
        IncludePositioning = includePositioning;
    }

    public bool IncludePositioning { get; }

    public PageObjectKey Key { get; }

    public LocalizationInfo LocalizationInfo { get; }

    public ModifierCollection Modifiers { get; }

    public IPositionDefinition Position { get; }

    public TagCollection TagCollection { get; }

    public AbstractIcons Icon => default;

    public ObjectVersion Version { get; }

    public string Name => "Agenda (Table of Content)";

    /// <summary>
    /// The explicit interface versions return interface types; the public With methods further down
    /// return the concrete class for chaining.
    /// </summary>
    IPageObject IPageObject.WithKey(PageObjectKey @new) => new AgendaTableOfContentObject(
        @new,
        Position,
        Modifiers,
        TagCollection,
        LocalizationInfo,
        Version,
        IncludePositioning);

    IPageObject IPageObject.WithLocalizationInfo(LocalizationInfo @new) => new AgendaTableOfContentObject(
        Key,
        Position,
        Modifiers,
        TagCollection,
        @new,
        Version,
        IncludePositioning);

    IModifiablePageObject IModifiablePageObject.WithModifiers(ModifierCollection @new) => WithModifiers(@new);

    IPageObject IPageObject.WithPosition(IPositionDefinition @new) => new AgendaTableOfContentObject(
        Key,
        @new,
        Modifiers,
        TagCollection,
        LocalizationInfo,
        Version,
        IncludePositioning);

    IModifiablePageObject IModifiablePageObject.WithTagCollection(TagCollection @new) => WithTagCollection(@new);

    /// <summary>
    /// The reference check settles identical instances early. Modifiers and tags are compared with
    /// IsDataEqual, key with ==, and the remaining members with Equals.
    /// </summary>
    public bool Equals(AgendaTableOfContentObject? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        return other is not null
            && other.IncludePositioning == IncludePositioning
            && other.Key == Key
            && other.LocalizationInfo.Equals(LocalizationInfo)
            && other.Modifiers.IsDataEqual(Modifiers)
            && other.Position.Equals(Position)
            && other.Version.Equals(Version)
            && other.TagCollection.IsDataEqual(TagCollection);
    }

    public bool Equals(IPageObject? other) => other is AgendaTableOfContentObject o && Equals(o);

    /// <summary>
    /// Sends object-level equality through the typed comparison, so hash-based collections agree
    /// with Equals.
    /// </summary>
    public override bool Equals(object? obj) => obj is AgendaTableOfContentObject o && Equals(o);

    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(IncludePositioning);
        hash.Add(Key);
        hash.Add(LocalizationInfo);
        hash.Add(Modifiers);
        hash.Add(Position);
        hash.Add(TagCollection);
        return hash.ToHashCode();
    }

    /// <summary>
    /// There is no separate data-only comparison: this is the full Equals, so Key and Position
    /// count as well.
    /// </summary>
    public bool IsDataEqual(IPageObject? other) => Equals(other);

    public override string ToString() => $"AgendaObject ToC [Key: {Key}]";

    /// <summary>
    /// Returns IAgendaPageObject as the interface requires; every other field is copied unchanged.
    /// </summary>
    public IAgendaPageObject WithIncludePositioning(bool @new) => new AgendaTableOfContentObject(
        Key,
        Position,
        Modifiers,
        TagCollection,
        LocalizationInfo,
        Version,
        @new);

    public AgendaTableOfContentObject WithModifiers(ModifierCollection modifiers) => new(
        Key,
        Position,
        modifiers,
        TagCollection,
        LocalizationInfo,
        Version,
        IncludePositioning);

    /// <summary>
    /// Builds a fresh ModifierCollection from the array and replaces the current modifiers instead
    /// of appending to them.
    /// </summary>
    public AgendaTableOfContentObject WithModifiers(params ImmutableArray<IModifier> modifiers) => WithModifiers(ModifierCollection.Create(modifiers));

    public AgendaTableOfContentObject WithTagCollection(TagCollection tagCollection) => new(
        Key,
        Position,
        Modifiers,
        tagCollection,
        LocalizationInfo,
        Version,
        IncludePositioning);

    /// <summary>
    /// Used to set version flags explicitly, matching what Migrate derives for older payloads.
    /// </summary>
    public AgendaTableOfContentObject WithVersion(ObjectVersion version) => new(
        Key,
        Position,
        Modifiers,
        TagCollection,
        LocalizationInfo,
        version,
        IncludePositioning);

    /// <summary>
    /// Without a data slot, the numbering here runs one lower than in the chapter serializer from
    /// Position onward, so the two serializers are not interchangeable slot for slot.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AgendaTableOfContentObject>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<PageObjectKey>(0, nameof(Key));
            RegisterMember<IPositionDefinition>(1, nameof(Position));
            RegisterMember<TagCollection>(2, nameof(TagCollection));
            RegisterMember<ModifierCollection>(3, nameof(Modifiers));
            RegisterMember<LocalizationInfo>(4, nameof(LocalizationInfo));
            RegisterMember<bool>(5, nameof(IncludePositioning));
            // Slot 6 holds only the legacy AgendaTableOfContentObjectVersion, which Migrate reads;
            // it maps to no property.
            RegisterMigration<AgendaTableOfContentObjectVersion>(6);
            RegisterMember<ObjectVersion>(7, nameof(Version));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Older payloads without slot 5 get IncludePositioning = true, as Create does.
            message.SetMigrationDefaultValue(5, true);
            // Rebuilds Version only when slot 7 is missing. Example: slot 6 with RenderSvg true
            // gives Empty with RenderSvg enabled; otherwise the version stays Empty.
            if (message.IsExplicitlySet(7) is false)
            {
                var migratedVersion = ObjectVersion.Empty;
                if (message.IsExplicitlySet(6) && message.GetMemberValue<AgendaTableOfContentObjectVersion>(6).RenderSvg)
                    migratedVersion = migratedVersion.Enable(ObjectVersionFlag.RenderSvg);

                // Stores the derived version in slot 7, so the Version property receives it.
                message.OverwriteValue(7, migratedVersion);
            }
        }
    }
}

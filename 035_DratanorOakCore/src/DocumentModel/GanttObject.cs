/*
 * Models an immutable gantt chart page object: key, position, gantt structure, modifiers, tags,
 * localization, style, color scheme pointer, optional template connection and object version.
 * Create starts with an empty position, no modifiers, no tags, no template connection and the
 * current version. Each With method returns a copy that differs in one field, and the explicit
 * interface versions forward to the typed ones. The nested serializer lists members by fixed
 * index. Its Migrate fills in members missing from older data and converts legacy localization and
 * version members into their present forms.
 */
using System.Globalization;
using Dratanor.Data.Localization;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

public sealed class GanttObject : IModifiablePageObject, ISyntaxNodeProducer, IVersionedObject, ITemplatablePageObject, IEquatable<GanttObject>
{
    public static GanttObject Create(
        PageObjectKey key, 
        GanttStructure structure,
        LocalizationInfo localizationInfo, 
        IColorSchemePointer colorScheme, 
        StaticGanttObjectStyle style)
    {
        return new GanttObject(
            key,
            EmptyPositionDefinition.Create(),
            structure,
            ModifierCollection.Empty,
            TagCollection.Create(),
            localizationInfo,
            style,
            colorScheme,
            null,
            CurrentVersion);
    }

    /// <summary>
    /// CurrentVersion is ObjectVersion.Empty, so objects made by Create carry no version flags.
    /// </summary>
    public static readonly ObjectVersion CurrentVersion = ObjectVersion.Empty;

    /// <summary>
    /// The constructor does no null checks; callers must supply every non-nullable value
    /// themselves.
    /// </summary>
    private GanttObject(
        PageObjectKey key,
        IPositionDefinition position,
        GanttStructure structure,
        ModifierCollection modifiers,
        TagCollection tagCollection,
        LocalizationInfo? localizationInfo,
        IStaticGanttObjectStyle style,
        IColorSchemePointer colorScheme,
        TemplateConnection? templateConnection,
        ObjectVersion version)
    {
        Key = key;
        Position = position;
        Structure = structure;
        Modifiers = modifiers;
        TagCollection = tagCollection;
        LocalizationInfo = localizationInfo;
        Style = style;
        ColorScheme = colorScheme;
        TemplateConnection = templateConnection;
        Version = version;
    }
    
    public IColorSchemePointer ColorScheme { get; }

    public AbstractIcons Icon => AbstractIcons.Gantt;

    public PageObjectKey Key { get; }
    
    public LocalizationInfo? LocalizationInfo { get; }
    
    public ModifierCollection Modifiers { get; }
    
    public string Name => "Gantt object";

    public IPositionDefinition Position { get; }

    public GanttStructure Structure { get; }

    public IStaticGanttObjectStyle Style { get; }

    public TagCollection TagCollection { get; }

    public TemplateConnection? TemplateConnection { get; }

    public ObjectVersion Version { get; }

    public bool Equals(GanttObject? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Modifiers, tags and style compare by data equality. Localization and template connection
        // go through static Equals, so two nulls match. Position must be exactly equal, not just
        // close.
        return other is not null &&
               other.Key == Key &&
               other.Position.Equals(Position) &&
               other.Structure.Equals(Structure) &&
               other.Modifiers.IsDataEqual(Modifiers) &&
               other.TagCollection.IsDataEqual(TagCollection) &&
               other.Style.IsDataEqual(Style) &&
               other.ColorScheme.Equals(ColorScheme) &&
               Equals(other.LocalizationInfo, LocalizationInfo) &&
               other.Version.Equals(Version) &&
               Equals(TemplateConnection, other.TemplateConnection);
    }

    public bool Equals(IPageObject? other)
    {
        return other is GanttObject pageObject && Equals(pageObject);
    }

    public override bool Equals(object? obj)
    {
        return obj is GanttObject pageObject && Equals(pageObject);
    }

    /// <summary>
    /// TemplateConnection is checked in Equals but not added to the hash; this only raises the
    /// chance of hash collisions.
    /// </summary>
    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(ColorScheme);
        hashCode.Add(Key);
        hashCode.Add(LocalizationInfo);
        hashCode.Add(Modifiers);
        hashCode.Add(Position);
        hashCode.Add(Structure);
        hashCode.Add(Style);
        hashCode.Add(TagCollection);
        hashCode.Add(Version);

        return hashCode.ToHashCode();
    }

    /// <summary>
    /// Data equality is the same full comparison as Equals, with exact positions.
    /// </summary>
    public bool IsDataEqual(IPageObject? other)
    {
        return Equals(other);
    }
    
    public GanttObject WithColorScheme(IColorSchemePointer colorScheme)
    {
        return new GanttObject(
            Key,
            Position,
            Structure,
            Modifiers,
            TagCollection,
            LocalizationInfo,
            Style,
            colorScheme,
            TemplateConnection,
            Version);
    }
    
    /// <summary>
    /// Explicit interface members return the interface type and forward to the public methods,
    /// which return GanttObject, so callers holding the concrete type keep it.
    /// </summary>
    IPageObject IPageObject.WithKey(PageObjectKey key)
    {
        return WithKey(key);
    }

    public GanttObject WithKey(PageObjectKey key)
    {
        return new GanttObject(key, Position, Structure, Modifiers, TagCollection, LocalizationInfo, Style, ColorScheme, TemplateConnection, Version);
    }

    IPageObject IPageObject.WithLocalizationInfo(LocalizationInfo? localizationInfo)
    {
        return WithLocalizationInfo(localizationInfo);
    }

    public GanttObject WithLocalizationInfo(LocalizationInfo? localizationInfo)
    {
        return new GanttObject(Key, Position, Structure, Modifiers, TagCollection, localizationInfo, Style, ColorScheme, TemplateConnection, Version);
    }
    
    IModifiablePageObject IModifiablePageObject.WithModifiers(ModifierCollection modifiers)
    {
        return WithModifiers(modifiers);
    }

    public GanttObject WithModifiers(ModifierCollection modifiers)
    {
        return new GanttObject(Key, Position, Structure, modifiers, TagCollection, LocalizationInfo, Style, ColorScheme, TemplateConnection, Version);
    }

    IPageObject IPageObject.WithPosition(IPositionDefinition position)
    {
        return WithPosition(position);
    }

    public GanttObject WithPosition(IPositionDefinition position)
    {
        return new GanttObject(Key, position, Structure, Modifiers, TagCollection, LocalizationInfo, Style, ColorScheme, TemplateConnection, Version);
    }

    public GanttObject WithStructure(GanttStructure structure)
    {
        return new GanttObject(Key, Position, structure, Modifiers, TagCollection, LocalizationInfo, Style, ColorScheme, TemplateConnection, Version);
    }

    public GanttObject WithStyle(IStaticGanttObjectStyle style)
    {
        return new GanttObject(Key, Position, Structure, Modifiers, TagCollection, LocalizationInfo, style, ColorScheme, TemplateConnection, Version);
    }

    IModifiablePageObject IModifiablePageObject.WithTagCollection(TagCollection tagCollection)
    {
        return WithTagCollection(tagCollection);
    }

    public GanttObject WithTagCollection(TagCollection tagCollection)
    {
        return new GanttObject(Key, Position, Structure, Modifiers, tagCollection, LocalizationInfo, Style, ColorScheme, TemplateConnection, Version);
    }

    ITemplatablePageObject ITemplatablePageObject.WithTemplateConnection(TemplateConnection? templateConnection)
    {
        return WithTemplateConnection(templateConnection);
    }

    public GanttObject WithTemplateConnection(TemplateConnection? templateConnection)
    {
        return new GanttObject(Key, Position, Structure, Modifiers, TagCollection, LocalizationInfo, Style, ColorScheme, templateConnection, Version);
    }

    public GanttObject WithVersion(ObjectVersion version)
    {
        return new GanttObject(Key, Position, Structure, Modifiers, TagCollection, LocalizationInfo, Style, ColorScheme, TemplateConnection, version);
    }

    public sealed class Serializer : CompositeSerializer<GanttObject>
    {
        protected override void Configure()
        {
            // Members are read and written by index. Indexes 7, 9 and 10 are legacy slots used
            // only during migration, and their values are folded into 8 and 11.
            SkipConstructor = true;
            RegisterMember<PageObjectKey>(0, nameof(GanttObject.Key));
            RegisterMember<IPositionDefinition>(1, nameof(GanttObject.Position));
            RegisterMember<GanttStructure>(2, nameof(GanttObject.Structure));
            RegisterMember<ModifierCollection>(3, nameof(GanttObject.Modifiers));
            RegisterMember<TagCollection>(4, nameof(GanttObject.TagCollection));
            RegisterMember<IStaticGanttObjectStyle>(5, nameof(GanttObject.Style));
            RegisterMember<IColorSchemePointer>(6, nameof(GanttObject.ColorScheme));

            // Index 7 held localization as a Maybe; index 8 holds it as a plain LocalizationInfo.
            RegisterMigration<Maybe<LocalizationInfo>>(7);
            RegisterMember<LocalizationInfo>(8, nameof(GanttObject.LocalizationInfo));

            // Indexes 9 and 10 are earlier version forms, an int and a GanttObjectVersion. Both
            // are replaced by the ObjectVersion at index 11.
            RegisterMigration<int>(9);
            RegisterMigration<GanttObjectVersion>(10);
            RegisterMember<ObjectVersion>(11, nameof(GanttObject.Version));

            RegisterMember<TemplateConnection>(12, nameof(GanttObject.TemplateConnection));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Older data without a style or color scheme gets an empty static style and a page
            // color scheme pointer.
            message.SetMigrationDefaultValue(5, StaticGanttObjectStyle.Empty);
            message.SetMigrationDefaultValue(6, PageColorSchemePointer.Create());
            
            // Localization is rebuilt only when index 8 is absent. A legacy Maybe that holds a
            // value is carried over. If index 7 is missing or empty, the current culture is used
            // instead.
            if (!message.IsExplicitlySet(8))
            {
                if (message.IsExplicitlySet(7) == false)
                {
                    // Falling back to CultureInfo.CurrentCulture makes the migrated value depend
                    // on the culture of the thread doing the load.
                    message.OverwriteValue(8, LocalizationInfo.FromCulture(CultureInfo.CurrentCulture));
                }
                else
                {
                    var legacyLocalizationInfo = message.GetMemberValue<Maybe<LocalizationInfo>>(7);
                    if (legacyLocalizationInfo.HasValue)
                    {
                        message.OverwriteValue(8, legacyLocalizationInfo.Value);
                    }
                    else
                    {
                        message.OverwriteValue(8, LocalizationInfo.FromCulture(CultureInfo.CurrentCulture));
                    }
                }
            }

            // The version is rebuilt only when index 11 is absent, starting from no flags.
            if (!message.IsExplicitlySet(11))
            {
                var objectVersion = ObjectVersion.Empty;

                // Index 10 takes priority over index 9: if the GanttObjectVersion is present, its
                // RenderSvg alone decides the flag and the int is ignored.
                if (message.IsExplicitlySet(10))
                {
                    if (message.GetMemberValue<GanttObjectVersion>(10).RenderSvg)
                    {
                        objectVersion = objectVersion.Enable(ObjectVersionFlag.RenderSvg);
                    }
                }
                else if (message.IsExplicitlySet(9) && message.GetMemberValue<int>(9) > 0)
                {
                    // When only the legacy int is present, any value above zero enables RenderSvg.
                    // For example, 1 enables RenderSvg, while 0 or a missing value leaves the
                    // version empty.
                    objectVersion = objectVersion.Enable(ObjectVersionFlag.RenderSvg);
                }

                // The version is written even when no flag was enabled, so index 11 is always set
                // after migration.
                message.OverwriteValue(11, objectVersion);
            }

            // Older data without index 12 gets a null template connection, meaning the object is
            // not linked to a template.
            message.SetMigrationDefaultValue(12, null);
        }
    }
}

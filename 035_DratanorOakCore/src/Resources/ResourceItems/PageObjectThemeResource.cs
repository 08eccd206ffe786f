/*
 * Stores the page settings a page object's theme came from, as a resource keyed by that page
 * object. The key is derived from the page object key, so lookup and retargeting both go through
 * CreateResourceKey. Only resources whose settings pass HasValidSourcePageSettings are returned by
 * FindValid, moved by RetargetAll, or compared by data in Equals.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Resources.ResourceItems;

public sealed class PageObjectThemeResource : IResourceItem, IDataEquatable<IResourceItem>, IEquatable<PageObjectThemeResource>
{
    /// <summary>
    /// The prefix followed by the serialized page object key gives each page object one theme key.
    /// Retarget and FindValid depend on this same derivation.
    /// </summary>
    public static ResourceItemKey CreateResourceKey(PageObjectKey pageObjectKey)
    {
        return ResourceItemKey.Create($"page-object-source-theme:{pageObjectKey.ToSerializedString()}");
    }

    public ResourceItemKey Key { get; }

    public string Name => "Page object source theme";

    public PageObjectKey PageObjectKey { get; }

    public PageSettings SourcePageSettings { get; }

    /// <summary>
    /// Validity requires page colors, non-negative finite width and height, and a concrete default
    /// font family. For example, a width of +∞ passes the &gt;= 0 check but fails IsFinite, and NaN
    /// fails the &gt;= 0 check. The null check covers instances that were not created through the
    /// constructor.
    /// </summary>
    public bool HasValidSourcePageSettings
    {
        get
        {
            var settings = SourcePageSettings;
            return settings is not null
                && settings.PageColors is not null
                && settings.Width >= 0
                && settings.Height >= 0
                && double.IsFinite(settings.Width)
                && double.IsFinite(settings.Height)
                && settings.DefaultFontFamily != FontFamilyKey.Invalid
                && settings.DefaultFontFamily != FontFamilyKey.ResolveFromPresentation;
        }
    }

    /// <summary>
    /// Looks up the theme by the derived key and returns null when it is missing or its settings
    /// are not valid.
    /// </summary>
    public static PageObjectThemeResource? FindValid(ResourceCollection resources, PageObjectKey pageObjectKey)
    {
        var resource = resources.FindItem<PageObjectThemeResource>(CreateResourceKey(pageObjectKey)).GetValueOrDefault();
        return resource is { HasValidSourcePageSettings: true } ? resource : null;
    }

    public PageObjectThemeResource(ResourceItemKey key, PageObjectKey pageObjectKey, PageSettings sourcePageSettings)
    {
        Key = key;
        PageObjectKey = pageObjectKey;
        SourcePageSettings = sourcePageSettings ?? throw new ArgumentNullException(nameof(sourcePageSettings));
    }

    public bool IsDataEqual(IResourceItem? other)
    {
        return other is PageObjectThemeResource resource && Equals(resource);
    }

    /// <summary>
    /// Key and page object key must match first. If either side's settings are not valid, data
    /// comparison is skipped and only the same settings instance counts as equal. GetHashCode uses
    /// only Key, which every equal pair shares.
    /// </summary>
    public bool Equals(PageObjectThemeResource? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null || Key != other.Key || PageObjectKey != other.PageObjectKey)
        {
            return false;
        }

        if (!HasValidSourcePageSettings || !other.HasValidSourcePageSettings)
        {
            return ReferenceEquals(SourcePageSettings, other.SourcePageSettings);
        }

        return SourcePageSettings.IsDataEqual(other.SourcePageSettings);
    }

    public override bool Equals(object? obj)
    {
        return obj is PageObjectThemeResource resource && Equals(resource);
    }

    public override int GetHashCode()
    {
        return Key.GetHashCode();
    }

    public PageObjectThemeResource Retarget(PageObjectKey pageObjectKey)
    {
        return new PageObjectThemeResource(CreateResourceKey(pageObjectKey), pageObjectKey, SourcePageSettings);
    }

    /// <summary>
    /// Every valid theme resource is rebuilt with a key for the new page object. Invalid theme
    /// resources and all other resources are kept as they are, in their original order.
    /// </summary>
    public static System.Collections.Immutable.ImmutableArray<IResourceItem> RetargetAll(System.Collections.Immutable.ImmutableArray<IResourceItem> resources, PageObjectKey pageObjectKey)
    {
        return resources.Select(resource => resource is PageObjectThemeResource themeResource && themeResource.HasValidSourcePageSettings
            ? themeResource.Retarget(pageObjectKey)
            : resource).ToImmutableArray();
    }

    public sealed class Serializer : CompositeSerializer<PageObjectThemeResource>
    {
        protected override void Configure()
        {
            // Members are restored by index (key, page object key, settings) instead of through
            // the constructor, so the indices must stay stable for stored data.
            SkipConstructor = true;
            RegisterMember<ResourceItemKey>(0, nameof(PageObjectThemeResource.Key));
            RegisterMember<PageObjectKey>(1, nameof(PageObjectThemeResource.PageObjectKey));
            RegisterMember<PageSettings>(2, nameof(PageObjectThemeResource.SourcePageSettings));
        }
    }
}

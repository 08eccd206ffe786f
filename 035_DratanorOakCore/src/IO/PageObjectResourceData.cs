/*
 * Bundles a page object with its optional data service and resource items into an immutable value
 * that compares by data, and carries a composite serializer that upgrades older stored layouts. On
 * read, the serializer's Migrate fills slot 3 from legacy color schemes. It then moves the page
 * object and data service from legacy slots 0 and 1 through slots 4 and 5 into slot 6, marking
 * data-driven page data as migrated. The constructor rejects ErrorPageObject and mismatched data
 * service keys. The With methods that produce a new instance build it through that constructor, so
 * the checks apply to every copy.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.IO;

public class PageObjectResourceData : IResourceData, IEquatable<PageObjectResourceData>
{
    public class Serializer : CompositeSerializer<PageObjectResourceData>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Slots 0, 1, 2 and 5 are migration-only: they are read inside Migrate but never
            // mapped to a property, while 3, 4 and 6 are the current members.
            RegisterMigration<IPageObject>                           (0);
            RegisterMigration<Maybe<IDataService>>                   (1);
            RegisterMigration<ImmutableArray<CustomColorScheme>>     (2);
            
            RegisterMember   <ImmutableArray<IResourceItem>> (3, nameof(Resources  ));
            RegisterMember   <IPageObject>                        (4, nameof(PageObject));
            RegisterMigration<Maybe<IDataService>>                   (5);
            RegisterMember   <Maybe<IDataService>        >        (6, nameof(DataService));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Defaults resources to blank.
            if (!message.IsExplicitlySet(3))
            {
                // Starting from an empty array means Resources ends up empty, not unset, when a
                // file stored neither slot 3 nor the old color scheme slot 2.
                var resources = ImmutableArray<IResourceItem>.Empty;

                // Migrating ColorScheme to Resource
                if (message.IsExplicitlySet(2))
                {
                    // Cast relies on every CustomColorScheme being an IResourceItem, so each old
                    // scheme becomes one resource item in the same order.
                    resources = message.GetMemberValue<ImmutableArray<CustomColorScheme>>(2).Cast<IResourceItem>().ToImmutableArray();
                }
                
                message.OverwriteValue(3, resources);
            }

            // The page object and data service upgrade runs only when slot 6 was not stored; files
            // in the current layout skip it entirely.
            if (!message.IsExplicitlySet(6))
            {
                // Stage one handles the oldest layout, with a page object in slot 0 and no slot 5.
                // It writes the page object to slot 4 and the data service to slot 5.
                if (!message.IsExplicitlySet(5) && message.IsExplicitlySet(0))
                {
                    var pageObject = message.GetMemberValue<IPageObject>(0);
                    if (message.IsExplicitlySet(1))
                    {
                        var dataServiceMaybe = message.GetMemberValue<Maybe<IDataService>>(1);
                        // Only a data-driven page object with a present service goes through the
                        // migration module, which returns a possibly rewritten service and page
                        // object as a pair.
                        if (dataServiceMaybe.HasValue && pageObject is IDataDrivenPageObject dataDrivenPageObject)
                        {
                            (var dataService, dataDrivenPageObject)  = PageObjectAndDataServiceDataMigrationModule.Migrate(dataServiceMaybe.GetValueOrDefault(EmptyDataService.Instance), dataDrivenPageObject);
                            
                            // An EmptyDataService coming back from the module is stored as an
                            // absent Maybe, so slot 5 never holds the empty placeholder service.
                            var outputDataServiceMaybe = dataService is not EmptyDataService ? new Maybe<IDataService>(dataService) : Maybe<IDataService>.Empty;
                            message.OverwriteValue(4, dataDrivenPageObject);
                            message.OverwriteValue(5, outputDataServiceMaybe);
                        }
                        else
                        {
                            // A page object that is not data-driven, or has no service, is copied
                            // unchanged and its service slot is cleared.
                            message.OverwriteValue(4, pageObject);
                            message.OverwriteValue(5, Maybe<IDataService>.Empty);
                        }
                    }
                    else
                    {
                        message.OverwriteValue(4, pageObject);
                        message.OverwriteValue(5, Maybe<IDataService>.Empty);
                    }
                }
                
                // Stage two copies slot 5 into slot 6 and, where needed, flags the page object's
                // data as migrated.
                if (message.IsExplicitlySet(5) && message.IsExplicitlySet(4))
                {
                    var dataServiceMaybe = message.GetMemberValue<Maybe<IDataService>        >(5);
                    // Data already flagged as migrated is left alone, so WithMigrated is applied
                    // at most once to a given page object.
                    if (message.GetMemberValue<IPageObject>(4) is IDataDrivenPageObject dataDrivenPageObject &&
                        !dataDrivenPageObject.Data.IsMigrated)
                    {
                        dataDrivenPageObject = dataDrivenPageObject.Data
                                                              .WithMigrated()
                                                              .Pipe(dataDrivenPageObject.WithData);
                        message.OverwriteValue(4, dataDrivenPageObject);
                        message.OverwriteValue(6, dataServiceMaybe);
                    }
                    else
                    {
                        message.OverwriteValue(6, dataServiceMaybe);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// A null pageObject passes both type checks, because the `is` patterns are false on null, and
    /// is rejected at the assignment below with ArgumentNullException.
    /// </summary>
    public PageObjectResourceData(IPageObject pageObject, Maybe<IDataService> dataService, ImmutableArray<IResourceItem> resources)
    {
        if (pageObject is ErrorPageObject)
            throw new ArgumentException("Cannot be ErrorPageObject", nameof(pageObject));
        
        // The key match is enforced only for data-driven page objects that have a service; an
        // absent service is always accepted.
        if (pageObject is IDataDrivenPageObject datasetPageObject &&
            dataService.HasValue &&
            dataService.Value.Key != datasetPageObject.DataSourceKey)
        {
            throw new ArgumentException(
                "DataService key does not match PageObject DataSourceKey",
                nameof(dataService));
        }

        PageObject   = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
        DataService  = dataService;
        Resources    = resources;
    }

    public Maybe<IDataService>      DataService  { get; }
    public IPageObject              PageObject   { get; }
    public ImmutableArray<IResourceItem> Resources   { get; }

    /// <summary>
    /// Compares page objects and services with IsDataEqual rather than by reference. Two absent
    /// services are equal, but one present and one absent are not. Resources must match item by
    /// item in the same order.
    /// </summary>
    public bool Equals(PageObjectResourceData other)
    {
        if (other is null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        var dataServicesEquals = DataService.HasValue
            ? other.DataService.HasValue && DataService.Value.IsDataEqual(other.DataService.Value)
            : !other.DataService.HasValue;

        return PageObject.IsDataEqual(other.PageObject) &&
               dataServicesEquals                       &&
               this.Resources.SequenceEqual(other.Resources);
    }

    public override bool Equals(object? obj)
    {
        if (obj is not PageObjectResourceData other)
            return false;

        return Equals(other);
    }

    /// <summary>
    /// Only the page object key feeds the hash; the service and resources, although compared in
    /// Equals, do not change it.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(PageObject.Key);
    }

    /// <summary>
    /// The resources are passed through RetargetAll with the new key alongside re-keying the page
    /// object.
    /// </summary>
    public PageObjectResourceData WithPageObjectKey(PageObjectKey pageObjectKey)
    {
        var resources = PageObjectThemeResource.RetargetAll(this.Resources, pageObjectKey);

        return new PageObjectResourceData(PageObject.WithKey(pageObjectKey), DataService, resources);
    }

    public PageObjectResourceData WithoutSourceTheme()
    {
        var resources = this.Resources
                             .Where(resource => resource is not PageObjectThemeResource)
                             .ToImmutableArray();

        // Equal lengths mean no theme resource was filtered out, so the same instance is returned
        // instead of a copy.
        return resources.Length == this.Resources.Length
            ? this
            : new PageObjectResourceData(PageObject, DataService, resources);
    }

    public PageObjectResourceData WithSourceThemeFallback(PageSettings sourcePageSettings)
    {
        ArgumentNullException.ThrowIfNull(sourcePageSettings);

        // A theme resource that already targets this page object's key and has valid source
        // settings keeps the instance unchanged.
        if (this.Resources.OfType<PageObjectThemeResource>()
               .Any(theme => theme.PageObjectKey == PageObject.Key && theme.HasValidSourcePageSettings))
        {
            return this;
        }

        var themeResource = new PageObjectThemeResource(
            PageObjectThemeResource.CreateResourceKey(PageObject.Key),
            PageObject.Key,
            sourcePageSettings);

        // Every other theme resource, including ones for other keys or with invalid settings, is
        // dropped before the new one is appended. This leaves exactly one theme resource.
        var resources = this.Resources
                            .Where(resource => resource is not PageObjectThemeResource)
                            .Append(themeResource)
                            .ToImmutableArray();

        return new PageObjectResourceData(PageObject, DataService, resources);
    }

    public PageObjectResourceData WithPageObjectLocalizationInfo(LocalizationInfo localizationInfo)
    {
        return new PageObjectResourceData(PageObject.WithLocalizationInfo(localizationInfo), DataService, Resources);
    }

    public PageObjectResourceData WithPageObjectTemplateConnection(TemplateConnection templateConnection)
    {
        // A page object that is not templatable throws NotSupportedException before any new
        // instance is built.
        var pageObject = (PageObject as ITemplatablePageObject ?? throw new NotSupportedException("PageObject must be templatable"))
                                .WithTemplateConnection(templateConnection);

        return new PageObjectResourceData(pageObject, DataService, Resources);
    }
}

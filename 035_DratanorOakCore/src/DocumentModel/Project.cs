/*
 * Holds an immutable project made of a document, resources, data services, modifier presets and
 * default page settings, together with a Guid-based key type. Each With method returns the same
 * instance when the value is unchanged, and otherwise builds a new Project that copies every other
 * member. IsDataEqual compares members by content rather than by identity. The nested serializer
 * maps members to numbered slots. When slot 8 or 10 is absent, Migrate builds those slots from
 * slots 4, 5, 7 and 9, rewriting the document's data-driven page objects along the way.
 */
using System.Collections.Immutable;
using System.Diagnostics;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// The property initializers reject a null document, resource collection or page settings with
/// ArgumentNullException; the key and both arrays are stored as given.
/// </summary>
public sealed class Project(ProjectKey key, Document document, ResourceCollection resources, ImmutableArray<IDataService> dataServices, ImmutableArray<IModifier> modifierPresets,
    PageSettings defaultPageSettings) : IDataEquatable<Project> {
    public static Project Create(ProjectKey projectKey) => new(projectKey, Document.Create(), ResourceCollection.Empty, ImmutableArray<IDataService>.Empty,
        ImmutableArray<IModifier>.Empty, PageSettings.Empty);

    public static Project Create(ProjectKey projectKey, PageSettings defaultPageSettings) =>
        new(projectKey, Document.Create(), ResourceCollection.Empty, ImmutableArray<IDataService>.Empty, ImmutableArray<IModifier>.Empty,
            defaultPageSettings);

    /// <summary>
    /// Because of params, pages can be passed one by one, and they become the new document's pages
    /// in that order.
    /// </summary>
    public static Project Create(ProjectKey projectKey, params ImmutableArray<Page> pages) => new(projectKey, Document.Create(pages), ResourceCollection.Empty,
        ImmutableArray<IDataService>.Empty, ImmutableArray<IModifier>.Empty, PageSettings.Empty);

    public ImmutableArray<IDataService> DataServices { get; } = dataServices;

    public PageSettings DefaultPageSettings { get; } = defaultPageSettings ?? throw new ArgumentNullException(nameof(defaultPageSettings));

    public Document Document { get; } = document ?? throw new ArgumentNullException(nameof(document));

    public ProjectKey Key { get; } = key;

    public ImmutableArray<IModifier> ModifierPresets { get; } = modifierPresets;

    public ResourceCollection Resources { get; } = resources ?? throw new ArgumentNullException(nameof(resources));

    /// <summary>
    /// Returns early on the same reference or on null, then requires an equal key and content-equal
    /// members, with both arrays compared element by element in order.
    /// </summary>
    public bool IsDataEqual(Project? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return other.Key == Key
               && other.Document.IsDataEqual(Document)
               && other.ModifierPresets.IsSequenceDataEqual(ModifierPresets)
               && other.DefaultPageSettings.IsDataEqual(DefaultPageSettings)
               && other.DataServices.IsSequenceDataEqual(DataServices)
               && other.Resources.IsDataEqual(Resources);
    }

    /// <summary>
    /// The ban on EmptyDataService is checked before the no-change test, and ImmutableArray's ==
    /// compares the underlying array reference, so an equal but separately built array still yields
    /// a new Project.
    /// </summary>
    public Project WithDataServices(params ImmutableArray<IDataService> dataServices)
    {
        if (dataServices.Any(x => x is EmptyDataService))
        {
            throw new InvalidOperationException("Cannot add EmptyDataService to the project");
        }

        if (DataServices == dataServices)
        {
            return this;
        }

        return new Project(Key, Document, Resources, dataServices, ModifierPresets, DefaultPageSettings);
    }

    /// <summary>
    /// The comparison is by reference only, so a document that is data-equal but a different
    /// instance still produces a new Project.
    /// </summary>
    public Project WithDocument(Document document)
    {
        if (ReferenceEquals(Document, document))
        {
            return this;
        }

        return new Project(Key, document, Resources, DataServices, ModifierPresets, DefaultPageSettings);
    }

    /// <summary>
    /// ProjectKey equality compares only the wrapped Guid.
    /// </summary>
    public Project WithKey(ProjectKey projectKey)
    {
        if (Key == projectKey)
        {
            return this;
        }

        return new Project(projectKey, Document, Resources, DataServices, ModifierPresets, DefaultPageSettings);
    }

    public Project WithModifierPresets(ImmutableArray<IModifier> modifierPresets)
    {
        if (ModifierPresets == modifierPresets)
        {
            return this;
        }

        return new Project(Key, Document, Resources, DataServices, modifierPresets, DefaultPageSettings);
    }

    public Project WithResources(ResourceCollection resources)
    {
        if (ReferenceEquals(Resources, resources))
        {
            return this;
        }

        return new Project(Key, Document, resources, DataServices, ModifierPresets, DefaultPageSettings);
    }

    public sealed class Serializer : CompositeSerializer<Project>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // The slot numbers identify members in serialized data; slot 2 is retired, and slots
            // 4, 5, 7 and 9 are registered only so that Migrate can read them.
            RegisterMember<ProjectKey>(0, nameof(Key));
            RegisterMember<Document>(1, nameof(Document));
            RegisterObsolete(2);
            RegisterMember<PageSettings>(3, nameof(DefaultPageSettings));
            RegisterMigration<ImmutableArray<IDataService>>(4);
            RegisterMigration<ImmutableArray<MigrationTypes.LegacyColorSchemeGroup>>(5);
            RegisterMember<ImmutableArray<IModifier>>(6, nameof(ModifierPresets));
            RegisterMigration<ResourceCollection>(7);
            RegisterMember<ResourceCollection>(8, nameof(Resources));
            RegisterMigration<ImmutableArray<IDataService>>(9);
            RegisterMember<ImmutableArray<IDataService>>(10, nameof(DataServices));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Data without slot 6 gets an empty presets array.
            message.SetMigrationDefaultValue(6, ImmutableArray<IModifier>.Empty);

            // When slot 8 is absent, resources start from slot 7 or an empty collection, and then
            // gain every color scheme of every legacy group in slot 5; for example, groups holding
            // three and two schemes add five items.
            if (!message.IsExplicitlySet(8))
            {
                var resourceCollection = message.IsExplicitlySet(7) ? message.GetMemberValue<ResourceCollection>(7) : ResourceCollection.Empty;
                if (message.IsExplicitlySet(5))
                {
                    var colorSchemeGroupsValue = message.GetMemberValue<ImmutableArray<MigrationTypes.LegacyColorSchemeGroup>>(5);
                    resourceCollection = resourceCollection.AddResources(colorSchemeGroupsValue.SelectMany(x => (IEnumerable<IResourceItem>)x.ColorSchemes));
                }

                message.OverwriteValue(8, resourceCollection);
            }

            // The data services are converted in two stages: slot 4 into slot 9, then slot 9 into
            // slot 10, with the document rewritten in each stage.
            if (!message.IsExplicitlySet(10))
            {
                // This stage runs only when slot 9 is absent and both the old services and the
                // document exist.
                if (!message.IsExplicitlySet(9) && message.IsExplicitlySet(4) && message.IsExplicitlySet(1))
                {
                    var documentValue = message.GetMemberValue<Document>(1);
                    // The map is keyed by service key, and each entry starts with no migrated
                    // service; a duplicate key in slot 4 makes ToDictionary throw.
                    var dataServiceMap = message.GetMemberValue<ImmutableArray<IDataService>>(4).ToDictionary(x => x.Key,
                        x => ((IDataService InitialService, IDataService? MigratedService))(x, null));
                    var migratedDocument = documentValue;
                    foreach (var page in documentValue.Pages)
                    {
                        var migratedPage = page;
                        foreach (var pageObject in page.Objects)
                        {
                            // Only objects whose DataSourceKey names a service in slot 4 are
                            // migrated. Each call starts from the initial service, so when several
                            // objects share a service, the last object's result is kept.
                            if (pageObject is IDataDrivenPageObject dataDrivenPageObject
                                && dataServiceMap.TryGetValue(dataDrivenPageObject.DataSourceKey, out var value))
                            {
                                var (migratedService, migratedDataDrivenPageObject) = PageObjectAndDataServiceDataMigrationModule.Migrate(value.InitialService, dataDrivenPageObject);
                                dataServiceMap[value.InitialService.Key] =
                                    (value.InitialService, migratedService);
                                // Replace searches migratedPage.Objects, which still holds the
                                // original pageObject, because each object is replaced at most
                                // once.
                                migratedPage = migratedPage.WithObjects(migratedPage.Objects.Replace(pageObject, migratedDataDrivenPageObject));
                            }
                        }

                        // A new page is swapped into the document only if at least one of its
                        // objects changed.
                        if (!ReferenceEquals(page, migratedPage))
                        {
                            migratedDocument = migratedDocument.WithPages(migratedDocument.Pages.Replace(page, migratedPage));
                        }
                    }

                    // Services that no object referenced keep their initial value, and any
                    // EmptyDataService is dropped, in line with the rule in WithDataServices.
                    var migratedDataServices = dataServiceMap.Values.Select(x => x.MigratedService ?? x.InitialService).Where(x => x is not EmptyDataService)
                                                             .ToImmutableArray();
                    // Writing slot 9 here lets the stage below pick up the result in the same
                    // Migrate call.
                    message.OverwriteValue(9, migratedDataServices);
                    message.OverwriteValue(1, migratedDocument);
                }

                // This stage marks the data of every data-driven object as migrated unless it
                // already is, then copies slot 9 into slot 10.
                if (message.IsExplicitlySet(9) && message.IsExplicitlySet(1))
                {
                    var documentValue = message.GetMemberValue<Document>(1);
                    var migratedDocument = documentValue;
                    foreach (var page in documentValue.Pages)
                    {
                        var migratedPage = page;
                        foreach (var pageObject in page.Objects)
                        {
                            if (pageObject is IDataDrivenPageObject dataDrivenPageObject && !dataDrivenPageObject.Data.IsMigrated)
                            {
                                var migratedDataDrivenPageObject = dataDrivenPageObject.Data.WithMigrated().Pipe(dataDrivenPageObject.WithData);
                                migratedPage = migratedPage.WithObjects(migratedPage.Objects.Replace(pageObject, migratedDataDrivenPageObject));
                            }
                        }

                        if (!ReferenceEquals(page, migratedPage))
                        {
                            migratedDocument = migratedDocument.WithPages(migratedDocument.Pages.Replace(page, migratedPage));
                        }
                    }

                    var migratedDataServices = message.GetMemberValue<ImmutableArray<IDataService>>(9);
                    message.OverwriteValue(10, migratedDataServices);
                    message.OverwriteValue(1, migratedDocument);
                }
            }
        }
    }
}

/// <summary>
/// The debugger shows the key as its Guid instead of the type name.
/// </summary>
[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly struct ProjectKey : IEquatable<ProjectKey>
{
    public sealed class Serializer : CompositeSerializer<ProjectKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Guid>(0, nameof(Id));
        }
    }

    /// <summary>
    /// Empty wraps Guid.Empty, which is the value IsEmpty checks for.
    /// </summary>
    public static ProjectKey Empty { get; } = new(Guid.Empty);

    public static ProjectKey Create(Guid guid) => new(guid);

    public static ProjectKey CreateUnique() => new(Guid.NewGuid());

    /// <summary>
    /// Guid.Parse throws on malformed input; this method is the inverse of ToSerializedString.
    /// </summary>
    public static ProjectKey FromSerializedString(string value) => new(Guid.Parse(value));

    public ProjectKey(Guid id) => Id = id;

    private string DebuggerDisplay => $"ProjectKey = {Id}";

    public Guid Id { get; }

    public bool IsEmpty => Id == Guid.Empty;

    public static bool operator ==(ProjectKey x, ProjectKey y) => x.Equals(y);

    public static bool operator !=(ProjectKey x, ProjectKey y) => !(x == y);

    /// <summary>
    /// Equality and GetHashCode both depend only on Id, which keeps them consistent for dictionary
    /// use.
    /// </summary>
    public bool Equals(ProjectKey other) => Id.Equals(other.Id);

    public override bool Equals(object? obj) => obj is ProjectKey key && Equals(key);

    public override int GetHashCode() => Id.GetHashCode();

    public string ToSerializedString() => Id.ToString();

    public override string ToString() => Id.ToString();
}

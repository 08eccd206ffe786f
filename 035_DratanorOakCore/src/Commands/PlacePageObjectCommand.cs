/*
 * Defines three immutable command shapes for placing a page object. Each carries the object, an
 * optional data service, its resource items, an optional page key and an optional callback. The
 * shapes share identical parameters, convenience constructors and properties. Each convenience
 * constructor fills in empty resources and a null page key, so only the full constructor can
 * target a specific page. PastePageObjectCommandHandler builds the first shape through its
 * three-argument constructor.
 */
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Behavior;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.WebApi.Models;
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Commands;

#region Old system
/// <summary>
/// The page key is nullable and the callback is wrapped in Maybe. Both are optional and are set
/// only through this five-argument form.
/// </summary>
public class PlacePageObjectCommand(
    IPageObject pageObject,
    Maybe<IDataService> dataService,
    ImmutableArray<IResourceItem> resources,
    PageKey? pageKey,
    Maybe<Action<IPageObject>> afterPlacement)
{
    /// <summary>
    /// The shortest form supplies no resources, no page key and no callback.
    /// </summary>
    public PlacePageObjectCommand(IPageObject pageObject, Maybe<IDataService> dataService)
        : this(pageObject, dataService, ImmutableArray<IResourceItem>.Empty, null, Maybe<Action<IPageObject>>.Empty) { }

    /// <summary>
    /// A bare Action is passed where a Maybe is expected, so this relies on an implicit conversion
    /// that Maybe provides.
    /// </summary>
    public PlacePageObjectCommand(IPageObject pageObject, Maybe<IDataService> dataService, Action<IPageObject> afterPlacement)
        : this(pageObject, dataService, ImmutableArray<IResourceItem>.Empty, null, afterPlacement) { }

    /// <summary>
    /// This form carries resources but still leaves the page key null and the callback empty.
    /// </summary>
    public PlacePageObjectCommand(
        IPageObject pageObject,
        Maybe<IDataService> dataService,
        ImmutableArray<IResourceItem> resources)
        : this(pageObject, dataService, resources, null, Maybe<Action<IPageObject>>.Empty) { }

    public Maybe<Action<IPageObject>> AfterPlacement { get; } = afterPlacement;
    public Maybe<IDataService> DataService { get; } = dataService;
    public PageKey? PageKey { get; } = pageKey;
    /// <summary>
    /// The null check runs during construction, so every convenience constructor also throws
    /// ArgumentNullException for a null page object.
    /// </summary>
    public IPageObject PageObject { get; } = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
    public ImmutableArray<IResourceItem> Resources { get; } = resources;
}
#endregion Old system

#region New system
/// <summary>
/// Same parameters, defaults and null check on the page object as PlacePageObjectCommand. Only the
/// type differs, so handlers can tell the two apart.
/// </summary>
public class ImprovedPlacePageObjectCommand(
    IPageObject pageObject,
    Maybe<IDataService> dataService,
    ImmutableArray<IResourceItem> resources,
    PageKey? pageKey,
    Maybe<Action<IPageObject>> afterPlacement)
{
    public ImprovedPlacePageObjectCommand(IPageObject pageObject, Maybe<IDataService> dataService)
        : this(pageObject, dataService, ImmutableArray<IResourceItem>.Empty, null, Maybe<Action<IPageObject>>.Empty) { }

    public ImprovedPlacePageObjectCommand(IPageObject pageObject, Maybe<IDataService> dataService, Action<IPageObject> afterPlacement)
        : this(pageObject, dataService, ImmutableArray<IResourceItem>.Empty, null, afterPlacement) { }

    public ImprovedPlacePageObjectCommand(
        IPageObject pageObject,
        Maybe<IDataService> dataService,
        ImmutableArray<IResourceItem> resources)
        : this(pageObject, dataService, resources, null, Maybe<Action<IPageObject>>.Empty) { }

    public Maybe<Action<IPageObject>> AfterPlacement { get; } = afterPlacement;
    public Maybe<IDataService> DataService { get; } = dataService;
    public PageKey? PageKey { get; } = pageKey;
    public IPageObject PageObject { get; } = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
    public ImmutableArray<IResourceItem> Resources { get; } = resources;
}
#endregion New system

/// <summary>
/// Same shape and constructor defaults as the other two command types.
/// </summary>
public class DirectPlacePageObjectCommand(
    IPageObject pageObject,
    Maybe<IDataService> dataService,
    ImmutableArray<IResourceItem> resources,
    PageKey? pageKey,
    Maybe<Action<IPageObject>> afterPlacement)
{
    public DirectPlacePageObjectCommand(IPageObject pageObject, Maybe<IDataService> dataService)
        : this(pageObject, dataService, ImmutableArray<IResourceItem>.Empty, null, Maybe<Action<IPageObject>>.Empty) { }

    public DirectPlacePageObjectCommand(IPageObject pageObject, Maybe<IDataService> dataService, Action<IPageObject> afterPlacement)
        : this(pageObject, dataService, ImmutableArray<IResourceItem>.Empty, null, afterPlacement) { }

    public DirectPlacePageObjectCommand(
        IPageObject pageObject,
        Maybe<IDataService> dataService,
        ImmutableArray<IResourceItem> resources)
        : this(pageObject, dataService, resources, null, Maybe<Action<IPageObject>>.Empty) { }

    public Maybe<Action<IPageObject>> AfterPlacement { get; } = afterPlacement;
    public Maybe<IDataService> DataService { get; } = dataService;
    public PageKey? PageKey { get; } = pageKey;
    /// <summary>
    /// Unlike the other two types, this property stores the page object as given, with no null
    /// check.
    /// </summary>
    public IPageObject PageObject { get; } = pageObject;
    public ImmutableArray<IResourceItem> Resources { get; } = resources;
}

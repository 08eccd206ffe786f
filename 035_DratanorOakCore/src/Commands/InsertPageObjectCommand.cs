/*
 * Command to insert a page object onto a page, with an optional data service, a selection flag and
 * resources to merge.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Commands
{
  public sealed record InsertPageObjectCommand(PageKey PageKey, IPageObject PageObject, Maybe<IDataService> DataService, bool SelectPageObject, ImmutableArray<IResourceItem> Resources)
  {
    /// <summary>
    /// Shorthand that selects the inserted object and carries no resources.
    /// </summary>
    public InsertPageObjectCommand(PageKey pageKey, IPageObject pageObject, Maybe<IDataService> dataService)
      : this (pageKey, pageObject, dataService, true, ImmutableArray<IResourceItem>.Empty)
    { }

    /// <summary>
    /// Shorthand that selects the inserted object and carries the given resources.
    /// </summary>
    public InsertPageObjectCommand(PageKey pageKey, IPageObject pageObject, Maybe<IDataService> dataService, ImmutableArray<IResourceItem> resources)
      : this(pageKey, pageObject, dataService, true, resources)
    { }
  }
}

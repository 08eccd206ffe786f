/*
 * Keeps one shared, live list of everything on the document's pages that is connected to an
 * outside source: page objects with data service results, and pages or page objects with template
 * connections. The constructor builds the list from two streams, replays the latest value and
 * connects at once. Items, States and the two grouping views all read from that single
 * subscription, and Dispose ends it. Cancel passes straight to the repository.
 */
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Templates;
using static System.Reactive.Linq.Observable;

namespace Dratanor.Oak.Core.DataServiceManagement;

public class ExternalConnectionManager : IExternalConnectionManager, IDisposable
{
	private readonly IConnectedDataServiceRepository _connectedDataServiceRepository;
	private readonly IDataRequestService _dataRequestService;
	private readonly IConnectableObservable<FunctionalList<IExternallyConnectedItem>> _observableItems;
	private readonly IPageNameService _pageNameService;
	private readonly IResultInspector _resultInspector;
	private readonly IDisposable _subscription;
	private readonly ITemplateSyncronizer _templateSyncronizer;
	private readonly IScheduler _uiScheduler;

	public ExternalConnectionManager(IConnectedDataServiceRepository connectedDataServiceRepository,
		IDataRequestService dataRequestService,
		IResultInspector resultInspector,
		ITemplateSyncronizer templateSyncronizer,
		IPageNameService pageNameService,
		IScheduler uiScheduler)
	{
		_connectedDataServiceRepository = connectedDataServiceRepository;
		_dataRequestService = dataRequestService;
		_resultInspector = resultInspector;
		_templateSyncronizer = templateSyncronizer;
		_pageNameService = pageNameService;
		_uiScheduler = uiScheduler;

		// Multicast so downstream observables share one connection
		_observableItems = ObservableItems()
			.DistinctUntilChanged()
			.Replay(1);
		// Connecting here starts the upstream subscriptions immediately; Replay(1) lets late
		// subscribers receive the latest list, and Dispose releases this connection.
		_subscription = _observableItems.Connect();
	}

	/// <summary>
	/// Each access builds a new projection over the shared list rather than a new upstream
	/// subscription.
	/// </summary>
	public IObservable<FunctionalList<IExternallyConnectedGroup>> GroupedByConnection => GroupByConnection();
	public IObservable<FunctionalList<IExternallyConnectedGroup>> GroupedByPage => GroupByPage();

	public IObservable<FunctionalList<IExternallyConnectedItem>> Items => _observableItems;

	/// <summary>
	/// Combines the current state of every item into one list; Switch drops the previous
	/// combination whenever the item list changes, and an empty list maps straight to an empty
	/// array instead of combining nothing.
	/// </summary>
	public IObservable<FunctionalList<DataConnectionState>> States =>
		_observableItems
			.Select(x => x.Any()
				? x.Select(a => a.State).CombineLatest()
				: Return<IList<DataConnectionState>>(Array.Empty<DataConnectionState>()))
			.Switch()
			.Select(x => x.ToFunctionalList());

	private IEnumerable<IExternallyConnectedItem> ConnectedTemplateItemsFromPage(Page page)
	{
		var items = page
			.Objects
			.OfType<ITemplatablePageObject>()
			.Where(po => po.TemplateConnection is not null)
			.Select(po => FromPageObjectTemplateConnection(page.Key, po.Key, po.TemplateConnection!));

		// A page-level template connection is placed ahead of the page's object-level ones.
		return page.Settings.TemplateConnection is not null
			? items.Prepend(FromPageTemplateConnection(page.Key, page.Settings.TemplateConnection))
			: items;
	}

	private IExternallyConnectedItem FromDataConnection(PageKey pageKey,
		IPageObjectDataServiceResult pageObjectDataServiceResult)
	{
		return new PageObjectDataServiceExternallyConnectedItem(pageObjectDataServiceResult.PageObjectKey, pageKey,
			pageObjectDataServiceResult.DataServiceResult, _connectedDataServiceRepository, _uiScheduler);
	}

	private IExternallyConnectedItem FromPageObjectTemplateConnection(PageKey pageKey, PageObjectKey pageObjectKey,
		TemplateConnection templateConnection)
	{
		return new TemplateConnectedPageObjectExternallyConnectedItem(pageKey, pageObjectKey, templateConnection,
			_templateSyncronizer);
	}

	private IExternallyConnectedItem FromPageTemplateConnection(PageKey pageKey, TemplateConnection templateConnection)
	{
		return new TemplateConnectedPageExternallyConnectedItem(pageKey, templateConnection, _templateSyncronizer);
	}

	private IObservable<FunctionalList<IExternallyConnectedGroup>> GroupByConnection()
	{
		// Items sharing an ExternalConnection form one group, ordered inside it by the page's
		// index from the page name service; the groups themselves keep GroupBy's first-seen order.
		return _observableItems.Select(x => x.GroupBy(a => a.ExternalConnection)
			.Select(group => new ExternalConnectionGroup(
				group.Key,
				group.OrderBy(item => _pageNameService.GetIndex(item.PageKey)).ToFunctionalList()
			) as IExternallyConnectedGroup)
			.ToFunctionalList());
	}

	private IObservable<FunctionalList<IExternallyConnectedGroup>> GroupByPage()
	{
		// One sorter is shared by every emission, and groups are ordered by page key through it.
		var sorter = new PageSorter(_pageNameService);
		return _observableItems.Select(x => x.GroupBy(a => a.PageKey)
			.OrderBy(b => (PageKey?)b.Key, sorter)
			.Select(c => new PageExternallyConnectedGroup(c.Key, c.ToFunctionalList()) as IExternallyConnectedGroup)
			.ToFunctionalList());
	}

	private IObservable<FunctionalList<IExternallyConnectedItem>> ObservableItems()
	{
		// Results whose page object the inspector cannot place on a page are dropped.
		var data = _connectedDataServiceRepository.OnNewPageObjectDataServiceResults()
			.Select(x => x.Select(y => (Page: _resultInspector.FindPage(y.PageObjectKey), Result: y))
				.Where(a => a.Page is not null)
				.Select(b => FromDataConnection(b.Page!.Key, b.Result)));

		var page = _resultInspector.ObservePageResults()
			.Select(x => x.SelectMany(a => ConnectedTemplateItemsFromPage(a.Page)));

		// CombineLatest emits nothing until both streams have produced a value; after that, each
		// change on either side rebuilds the full list, with data items before template items.
		return data.CombineLatest(page, (data, page) => data.Concat(page).ToFunctionalList());
	}

	public void Cancel()
	{
		_connectedDataServiceRepository.CancelAll();
	}

	public void Dispose()
	{
		_subscription.Dispose();
	}
}

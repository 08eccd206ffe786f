/*
 * Merges two or three variants of a project into one and returns the merged project together with
 * notifications for conflicts that were settled by picking one side. In a three-way merge, Server,
 * Current and Working projects are wrapped in a node, and TraverseThreeWay projects each variant
 * down to the document and data services. Keyed arrays of pages, page objects, modifiers and data
 * services are paired by key, and ResolveThreeWay picks the side that differs from Working,
 * calling a type-specific resolver only when all three differ. A two-way merge pairs Older and
 * Newer by key the same way through ResolveTwoWay. Notifications travel upward inside MergeResult
 * values and are concatenated at each level.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Logging;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Resources;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Serialization; 

public partial class ProjectMergeService: IProjectMergeService {
	private class MergePageNode {
		public MergePageNode(PageKey pageKey) {
			PageKey = pageKey;
		}

		public PageKey PageKey { get; }
		public Page Variant1 { get; set; }
		public Page Variant2 { get; set; }
	}

	/// <summary>
	/// Fold step used by both array merges: each resolved element is appended to the accumulated
	/// array and its notifications to the accumulated list. A null value is skipped, so an element
	/// that resolves to null is removed from the merged array.
	/// </summary>
	private static MergeResult<ImmutableArray<TValue>> CombineMergeResult<TValue>(MergeResult<ImmutableArray<TValue>> accumulate, MergeResult<TValue> arg){
		var values = accumulate.Value;
		if (arg.Value != null) {
			values = values.Add(arg.Value);
		}

		var notifications = accumulate.Notifications.AddRange(arg.Notifications);
		return new(values, notifications);
	}

	/// <summary>
	/// Keeps every service of project1 in order, then appends those of project2 whose key project1
	/// lacks, with no notification. Example: keys A,B and B,C give A, B from project1, then C.
	/// </summary>
	private static ImmutableArray<IDataService> MergeDataServices(Project project1, Project project2) {
		var mergedKeys = new HashSet<DataServiceKey>();
		var dataServicesBuilder = ImmutableArray.CreateBuilder<IDataService>();

		foreach (var dataService in project1.DataServices) {
			mergedKeys.Add(dataService.Key);
			dataServicesBuilder.Add(dataService);
		}

		foreach (var dataService in project2.DataServices) {
			if (mergedKeys.Contains(dataService.Key)) {
				continue;
			}

			dataServicesBuilder.Add(dataService);
		}

		return dataServicesBuilder.ToImmutable();
	}

	private static MergeResult<ImmutableArray<IDataService>> MergeDataServicesThreeWay(ThreeWayMergeNode<ImmutableArray<IDataService>> arg) {
		return MergeImmutableArrayThreeWay<DataServiceKey, IDataService>(arg, ds=>ds.Key, MergeDataServiceThreeWay);
	}

	/// <summary>
	/// Presence wins over absence here: if only one of Server or Current has the key, that one is
	/// kept, so a deletion on one side does not remove the service. When both have it,
	/// ResolveThreeWay decides, and a real conflict keeps Server's service with a notification.
	/// </summary>
	private static MergeResult<IDataService> MergeDataServiceThreeWay(ThreeWayMergeNode<IDataService> node) {
		if (node.Server == null) {
			return MergeResult.Create(node.Current);
		}

		if (node.Current == null) {
			return MergeResult.Create(node.Server);
		}

		return ResolveThreeWay(node, conflict=>MergeResult.Create(conflict.Server, [new DataServiceConflictProjectMergeNotification(conflict.Server.Key)]));
	}

	/// <summary>
	/// Only the pages are carried into the new Document. Each keyed page goes through
	/// ResolveThreeWay, and MergePageThreeWay runs only when all three page variants differ.
	/// </summary>
	private static MergeResult<Document> MergeDocumentThreeWay(ThreeWayMergeNode<Document> documentNode) {
		var mergedPages = MergePropertyThreeWay(documentNode, d => d.Pages, arrayNode => MergeImmutableArrayThreeWay<PageKey, Page>(arrayNode, p => p.Key, n => ResolveThreeWay(n, MergePageThreeWay)));
		return MergeResult.Create(new Document(mergedPages.Value), mergedPages.Notifications);
	}

	private static MergeResult<Document> MergeDocumentTwoWay(TwoWayMergeNodeValues<Document> documentNode) {
		var mergedPages = MergeImmutableArrayTwoWay<Document, PageKey, Page>(documentNode, d=>d.Pages, p=>p.Key, MergePageTwoWay);
		return MergeResult.Create(new Document(mergedPages.Value), mergedPages.Notifications);
	}


	/// <summary>
	/// Default (uninitialized) arrays count as empty. Server entries are added first, and a
	/// duplicate key there makes Dictionary.Add throw. Working only fills nodes that already exist,
	/// so a key found only in Working is not brought back. Example with pages: Server {A,B},
	/// Current {B,C}, Working {A,B}. A has Server equal to Working and no Current, so null is
	/// returned and dropped. C has null Server and null Working, so Current's C is kept.
	/// </summary>
	private static MergeResult<ImmutableArray<TValue>> MergeImmutableArrayThreeWay<TKey, TValue>(ThreeWayMergeNode<ImmutableArray<TValue>> parent, Func<TValue, TKey> resolveKey, Func<ThreeWayMergeNode<TValue>, MergeResult<TValue>> resolveConflict) {
		var merge = new Dictionary<TKey, ThreeWayMergeNode<TValue>>();

		foreach (var value in parent.Server.IsDefault ? ImmutableArray<TValue>.Empty : parent.Server) {
			var key = resolveKey(value);
			merge.Add(key, new() { Server = value });
		}

		foreach (var value in parent.Current.IsDefault ? ImmutableArray<TValue>.Empty : parent.Current) {
			var key = resolveKey(value);
			if (merge.TryGetValue(key, out var node) == true) {
				node.Current = value;
			} else {
				merge.Add(key, new() { Current = value });
			}
		}

		foreach (var value in parent.Working.IsDefault ? ImmutableArray<TValue>.Empty : parent.Working) {
			var key = resolveKey(value);
			if (merge.TryGetValue(key, out var node) == true) {
				node.Working = value;
			}
		}

		return merge.Values.Select(resolveConflict).Aggregate(MergeResult.Create(ImmutableArray<TValue>.Empty), CombineMergeResult);
	}

	/// <summary>
	/// Older's elements are keyed first, and a duplicate key within Older throws. Newer's elements
	/// fill matching nodes or add new ones. ResolveTwoWay then reduces each pair to one value.
	/// </summary>
	private static MergeResult<ImmutableArray<TValue>> MergeImmutableArrayTwoWay<TParent, TKey, TValue>(TwoWayMergeNodeValues<TParent> parent, Func<TParent, ImmutableArray<TValue>> getter, Func<TValue, TKey> resolveKey, Func<TwoWayMergeNodeValues<TValue>, MergeResult<TValue>> resolveConflict) {
		var merge = new Dictionary<TKey, TwoWayMergeNode<TValue>>();

		foreach (var value in getter(parent.Older)) {
			var key = resolveKey(value);
			merge.Add(key, new() { Older = value });
		}

		foreach (var value in getter(parent.Newer)) {
			var key = resolveKey(value);
			if (merge.TryGetValue(key, out var node) == true) {
				node.Newer = value;
			} else {
				merge.Add(key, new() { Newer = value });
			}
		}

		return merge.Values.Select(x=>ResolveTwoWay(x, resolveConflict)).Aggregate(MergeResult.Create(ImmutableArray<TValue>.Empty), CombineMergeResult);
	}

	/// <summary>
	/// Only first-level modifiers are merged, keyed by their core key. A conflicting modifier keeps
	/// Server's version and raises no notification, and the result is rebuilt as a new
	/// ModifierCollection.
	/// </summary>
	private static MergeResult<ModifierCollection> MergeModifierCollectionThreeWay(ThreeWayMergeNode<ModifierCollection> node) {
		var mergedFirstLevelModifiers = MergePropertyThreeWay(node, d=>d.GetFirstLevel(), arrayNode => MergeImmutableArrayThreeWay<ModifierKey, IModifier>(arrayNode, p => p.ModifierCore.Key, n => ResolveThreeWay(n,nc=>MergeResult.Create(nc.Server))));
		return MergeResult.Create(new ModifierCollection(mergedFirstLevelModifiers.Value), mergedFirstLevelModifiers.Notifications);
	}
		
	/// <summary>
	/// Only table objects get property-level merging. If Current or Working is not a TableObject,
	/// Cast throws InvalidCastException. That exception, or any other from the table merge, is
	/// logged, and the object falls back to Server's version with a conflict notification.
	/// </summary>
	private static MergeResult<IPageObject> MergePageObjectThreeWay(ThreeWayMergeNode<IPageObject> node){
		try {
			if (node.Server is TableObject) {
				return MergeResult.Create<IPageObject, TableObject>(MergeTableObjectThreeWay(node.Cast<TableObject>()));
			}
		} catch (Exception exception) {
			Logger.Log(exception);
		}

		// This is reached for non-table objects even when Server is null, and then the key is
		// taken from Current.
		return MergeResult.Create(node.Server, [new PageObjectConflictProjectMergeNotification((node.Server ?? node.Current).Key)]);
	}

	/// <summary>
	/// Page objects are merged by key, and conflicting settings take Server's with no notification.
	/// Key and visibility come from Current, and null merged settings fall back to Current's.
	/// Throws when Current is null, for example when Server and Working differ and Current has
	/// deleted the page.
	/// </summary>
	private static MergeResult<Page> MergePageThreeWay(ThreeWayMergeNode<Page> pageNode){
		var mergedPageObjects = MergePropertyThreeWay(pageNode, p => p.Objects, x => MergeImmutableArrayThreeWay<PageObjectKey, IPageObject>(x, po => po.Key, n=>ResolveThreeWay(n, MergePageObjectThreeWay)));
		var mergedPageSettings = MergePropertyThreeWay(pageNode, p => p.Settings, n=>ResolveThreeWay(n,x=>MergeResult.Create(x.Server)));
		var current = pageNode.Current ?? throw new InvalidOperationException("A page conflict requires a current page.");
		return MergeResult.Create(Page.Create(current.Key, mergedPageObjects.Value, mergedPageSettings.Value??current.Settings, current.IsVisible), mergedPageObjects, mergedPageSettings);
	}

	/// <summary>
	/// Reached only when both pages exist and are not data-equal. A page with no objects yields to
	/// the other. Newer is checked first, so if both are empty Older is returned. Otherwise Older
	/// wins with a notification.
	/// </summary>
	private static MergeResult<Page> MergePageTwoWay(TwoWayMergeNodeValues<Page> pageNode) {
		if (pageNode.Newer.Objects.Length == 0) {
			return MergeResult.Create(pageNode.Older);
		}

		if (pageNode.Older.Objects.Length == 0) {
			return MergeResult.Create(pageNode.Newer);
		}

		return MergeResult.Create(pageNode.Older, [new PageConflictProjectMergeNotification(pageNode.Older.Key)]);
	}

	/// <summary>
	/// All three variants must be present. The merged project starts from Server, so any property
	/// not merged below comes from Server. Resources combine Server and Current only. Document
	/// notifications come before data service notifications.
	/// </summary>
	private static (Project Project, ImmutableArray<IProjectMergeNotification> Notifications) MergeProjectThreeWay(ThreeWayMergeNode<Project> projectNode) {
		if (projectNode.Server is not { } server || projectNode.Current is not { } current || projectNode.Working is not { }
			working) {
			throw new InvalidOperationException("A three-way project merge requires the server, current and working variants.");
		}
		var documentNode = new ThreeWayMergeNode<Document>{ Server = server.Document, Current = current.Document, Working = working.Document };
		var dataServiceNode = TraverseThreeWay(projectNode, p=>p.DataServices);
		var documentMergeResult = MergeDocumentThreeWay(documentNode);
		var dataServiceMergeResult = MergeDataServicesThreeWay(dataServiceNode);
		var resources = MergeResources(server, current);
		
		var mergedProject = server.WithDataServices(dataServiceMergeResult.Value).WithResources(resources).WithDocument(documentMergeResult.Value ?? throw new InvalidOperationException("The document merge produced no document."));
		var notifications = documentMergeResult.Notifications.AddRange(dataServiceMergeResult.Notifications);
		return (mergedProject, notifications);
	}

	/// <summary>
	/// The merged project starts from Older. Data services and resources produce no notifications,
	/// so only the document's notifications are returned.
	/// </summary>
	private static (Project Project, ImmutableArray<IProjectMergeNotification> Notifications) MergeProjectTwoWay(TwoWayMergeNodeValues<Project> projectNode) {
		var documentMergeResult = MergeDocumentTwoWay(new(projectNode.Older.Document, projectNode.Newer.Document));
		var mergedDataServices = MergeDataServices(projectNode.Older, projectNode.Newer);
		var mergedResources = MergeResources(projectNode.Older, projectNode.Newer);

		return (projectNode.Older.WithDataServices(mergedDataServices).WithResources(mergedResources).WithDocument(documentMergeResult.Value??throw new InvalidOperationException("The document merge produced no document.")), documentMergeResult.Notifications);
	}

	/// <summary>
	/// Projects all three variants through getter, then hands the child node to the resolver, which
	/// also chooses how conflicts are reported.
	/// </summary>
	private static MergeResult<TChild> MergePropertyThreeWay<TParent, TChild>(ThreeWayMergeNode<TParent> parent, Func<TParent, TChild> getter, Func<ThreeWayMergeNode<TChild>, MergeResult<TChild>> resolveConflict){
		var node = TraverseThreeWay(parent, getter);
		return resolveConflict(node);
	}
	
	private static ResourceCollection MergeResources(Project project1, Project project2) {
		return project1.Resources.AddResources(project2.Resources.GetAll());
	}

	/// <summary>
	/// Server is non-null here because MergePageObjectThreeWay tests it first. Position, structure
	/// and tags each take Server's value on conflict and share one notification instance, so a
	/// table with several conflicting properties reports the same object several times. Null merged
	/// values fall back to Server's.
	/// </summary>
	private static MergeResult<TableObject> MergeTableObjectThreeWay(ThreeWayMergeNode<TableObject> node) {
		var server = node.Server ?? throw new InvalidOperationException("A table object conflict requires a server variant.");
		var conflictNotification = new PageObjectConflictProjectMergeNotification(server.Key);
		var mergedTableObjectPosition = MergePropertyThreeWay(node, p => p.Position, conflict=>ResolveThreeWay(conflict, x=>MergeResult.Create(x.Server, [conflictNotification])));
		var mergedTableObjectStructure = MergePropertyThreeWay(node, p => p.Structure, conflict=>ResolveThreeWay(conflict, x=>MergeResult.Create(x.Server, [conflictNotification])));
		var mergedTableObjectTagCollection = MergePropertyThreeWay(node, p => p.TagCollection, conflict=>ResolveThreeWay(conflict, x=>MergeResult.Create(x.Server, [conflictNotification])));
		var mergedTableObjectModifiers = MergePropertyThreeWay(node, p => p.Modifiers, n=>ResolveThreeWay(n, MergeModifierCollectionThreeWay));
		var mergedTableObject = server.WithPosition(mergedTableObjectPosition.Value??server.Position).WithStructure(mergedTableObjectStructure.Value??server.Structure).WithTagCollection(mergedTableObjectTagCollection.Value??server.TagCollection).WithModifiers(mergedTableObjectModifiers.Value??server.Modifiers);
		return MergeResult.Create(mergedTableObject, mergedTableObjectPosition, mergedTableObjectStructure, mergedTableObjectTagCollection, mergedTableObjectModifiers);
	}

	/// <summary>
	/// Working acts as the reference: a side that still equals Working is treated as unchanged, and
	/// the other side is taken. Example: Server X, Current Y, Working X gives Y. When all three are
	/// equal, the first check returns Server. A missing side is null and compares through IsEqual.
	/// </summary>
	private static MergeResult<TValue> ResolveThreeWay<TValue>(ThreeWayMergeNode<TValue> node, Func<ThreeWayMergeNode<TValue>, MergeResult<TValue>> resolveConflict) {
		if (IsEqual(node.Server, node.Current)) {
			return MergeResult.Create(node.Server);
		}

		if (IsEqual(node.Server, node.Working)) {
			return MergeResult.Create(node.Current);
		}

		if (IsEqual(node.Current, node.Working)) {
			return MergeResult.Create(node.Server);
		}

		return resolveConflict(node);
	}

	/// <summary>
	/// When both sides are present, equal values keep Older and unequal values go to the resolver.
	/// When only one is present, that one is kept. The array merge always sets at least one side,
	/// so the throw is reached only if both set values are null.
	/// </summary>
	private static MergeResult<TValue> ResolveTwoWay<TValue>(TwoWayMergeNode<TValue> node, Func<TwoWayMergeNodeValues<TValue>, MergeResult<TValue>> resolveConflict) {
		if(node.Older is { } older && node.Newer is { } newer) {
			var nodeValues = node.ToValues();
			if (IsEqual(nodeValues.Older, nodeValues.Newer)) {
				return MergeResult.Create(node.Older);
			}
		
			return resolveConflict(nodeValues);
		}
		
		if(node.Older is not null) {
			return MergeResult.Create(node.Older);
		}
		
		if(node.Newer is not null) {
			return MergeResult.Create(node.Newer);
		}

		throw new InvalidOperationException($"Merge node with no variant. Type: {typeof(TValue)}");
	}
		

	/// <summary>
	/// A null parent variant yields a default child without calling getter, so a side that is
	/// absent at one level stays absent at every level below it.
	/// </summary>
	private static ThreeWayMergeNode<TChild> TraverseThreeWay<TParent, TChild>(ThreeWayMergeNode<TParent> parent, Func<TParent, TChild> getter) {
		var child = new ThreeWayMergeNode<TChild>();

		var server = parent.Server;
		child.Server = server == null ? default! : getter(server);

		var current = parent.Current;
		child.Current = current == null ? default! : getter(current);

		var working = parent.Working;
		child.Working =  working == null ? default! : getter(working);

		return child;
	}

	/// <summary>
	/// Values that can compare their data do so; any other value uses Equals. Two nulls are
	/// equal, and null never equals a value.
	/// </summary>
	private static bool IsEqual<TValue>(TValue a, TValue b) {
		if (ReferenceEquals(a, b)) return true;
		if (a is null || b is null) return false;
		// Only a's IDataEquatable implementation is consulted, so the comparison follows the left
		// operand's type.
		return a is IDataEquatable<TValue> data ? data.IsDataEqual(b) : a.Equals(b);
	}

	/// <summary>
	/// Non-generic base so a single Create overload can gather notifications from child results of
	/// different value types.
	/// </summary>
	private abstract class MergeResult {
		public abstract ImmutableArray<IProjectMergeNotification> Notifications { get; }

		/// <summary>
		/// Upcasts a result, for example a TableObject result to IPageObject, keeping its
		/// notifications.
		/// </summary>
		public static MergeResult<TValue> Create<TValue, TFrom>(MergeResult<TFrom> other) where TFrom : TValue
			=> new(other.Value, other.Notifications);

		public static MergeResult<TValue> Create<TValue>(TValue value)
			=> new(value, ImmutableArray<IProjectMergeNotification>.Empty);
		
		public static MergeResult<TValue> Create<TValue>(TValue value, params ImmutableArray<IProjectMergeNotification> notifications)
			=> new(value, notifications);
	
		/// <summary>
		/// Notifications are concatenated in the order the child results are passed.
		/// </summary>
		public static MergeResult<TValue> Create<TValue>(TValue value, params MergeResult[] notificationFromMergeResults) {
			var combinedNotifications = ImmutableArray.CreateBuilder<IProjectMergeNotification>();
			foreach (var mergeResult in notificationFromMergeResults) {
				combinedNotifications.AddRange(mergeResult.Notifications);
			}
			
			return new(value, combinedNotifications.ToImmutable());
		}

	}

	private class MergeResult<TValue>: MergeResult {
		public MergeResult(TValue value, ImmutableArray<IProjectMergeNotification> notifications) {
			Value = value;
			Notifications = notifications;
		}

		public override ImmutableArray<IProjectMergeNotification> Notifications { get; }
		public TValue Value { get; }
	}

	/// <summary>
	/// Mutable so the array merge can fill one side at a time; a side never set stays default.
	/// </summary>
	private class ThreeWayMergeNode<TValue> {
		public TValue Current { get; set; }
		public TValue Server { get; set; }
		public TValue Working { get; set; }

		/// <summary>
		/// Casting through object lets a null side stay null, but a non-null side of another type
		/// throws InvalidCastException.
		/// </summary>
		public ThreeWayMergeNode<T>Cast<T>() where T:TValue {
			return new() {
				Server = (T)(object)Server,
				Current = (T)(object)Current,
				Working = (T)(object)Working
			};
		}

	}

	/// <summary>
	/// Mutable accumulator used while pairing by key; ToValues freezes it into the immutable pair
	/// that resolvers receive.
	/// </summary>
	private class TwoWayMergeNode<TValue> {
		public TValue Newer { get; set; }
		public TValue Older { get; set; }

		public TwoWayMergeNodeValues<TValue> ToValues() => new(Older, Newer);
	}
	
	private class TwoWayMergeNodeValues<TValue>(TValue older, TValue newer) {
		public TValue Newer { get; } = newer;
		public TValue Older { get; } = older;
	}
	
	/// <summary>
	/// Rejects null arguments up front, because MergeProjectThreeWay needs all three variants.
	/// </summary>
	public (Project Project, ImmutableArray<IProjectMergeNotification> Notifications) MergeThreeWay(Project server, Project current, Project working) {
		ArgumentNullException.ThrowIfNull(server);
		ArgumentNullException.ThrowIfNull(current);
		ArgumentNullException.ThrowIfNull(working);
		var projectNode = new ThreeWayMergeNode<Project>{ Server = server, Current = current, Working = working };
		return MergeProjectThreeWay(projectNode);
	}

	/// <summary>
	/// project1 becomes Older and wins conflicting pages, duplicate data service keys and the base
	/// project.
	/// </summary>
	public (Project Project, ImmutableArray<IProjectMergeNotification> Notifications) MergeTwoWay(Project project1, Project project2) {
		ArgumentNullException.ThrowIfNull(project1);
		ArgumentNullException.ThrowIfNull(project2);
		var projectNode = new TwoWayMergeNodeValues<Project>(project1, project2);
		return MergeProjectTwoWay(projectNode);
	}
}

using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Resources.ResourceItems;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Copies every page object whose key is in the map onto the page it already sits on. It also
/// copies the data services and page object themes those objects use, so the copies do not share
/// them with the originals.
/// </summary>
public sealed class DuplicatePageObjectsProcess : IProcess<Project, Project>
{
	private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
	private readonly ImmutableDictionary<PageObjectKey, NewPageObject> _pageObjectKeys;
	private readonly IPageObjectPositioning _pageObjectPositioning;
	private readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;

	public DuplicatePageObjectsProcess(
		ImmutableDictionary<PageObjectKey, NewPageObject> pageObjectKeys,
		IUniqueCloner<IPageObject> pageObjectUniqueCloner,
		IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator,
		IPageObjectPositioning pageObjectPositioning)
	{
		_pageObjectKeys = pageObjectKeys;
		_pageObjectUniqueCloner = pageObjectUniqueCloner;
		_dataServiceKeyGenerator = dataServiceKeyGenerator;
		_pageObjectPositioning = pageObjectPositioning;
	}

	private Duplication CreateDuplication(IPageObject pageObject)
	{
		// The indexer throws if the key is absent. Resolve passes only objects that the
		// ContainsKey filter lets through.
		var newKey = _pageObjectKeys[pageObject.Key].NewPageObjectKey;
		var cloned = _pageObjectUniqueCloner.Clone(pageObject).WithKey(newKey);
		var dataServiceKey = (pageObject as IDataDrivenPageObject)?.DataSourceKey;
		return new Duplication(pageObject, cloned, dataServiceKey);
	}

	private Duplication UpdateCloneDataServiceKey(Duplication duplication)
	{
		// Objects without a data source keep the clone as it is.
		if (duplication.Cloned is not IDataDrivenPageObject dataClone)
		{
			return duplication;
		}

		// An unset data source key is left unset rather than given a fresh key, so no data service
		// copy is made for it.
		if (dataClone.DataSourceKey == default)
		{
			return duplication;
		}

		var newDataServiceKey = _dataServiceKeyGenerator.GetNext();
		dataClone = dataClone.WithDataSourceKey(newDataServiceKey);
		duplication = duplication with { Cloned = dataClone };
		return duplication;
	}

	private Duplication UpdateClonePosition(Page page, Duplication duplication)
	{
		// The map is keyed by the original object's key, not the clone's key.
		var newKey = duplication.Original.Key;
		// The requested position is only a hint. The positioning service moves it to the next
		// legal spot on this page, so copies need not collide with existing objects.
		var newPosition = _pageObjectPositioning.GetNextLegalPosition(page, _pageObjectKeys[newKey].NewPosition);
		duplication = duplication with { Cloned = duplication.Cloned.WithPosition(newPosition) };
		return duplication;
	}

	public Project Resolve(Project project)
	{
		// Maps each original data service key to the keys of its copies. It is filled while visiting
		// pages and used afterwards to clone the data services themselves.
		var dataServiceDuplicationKeyMap = new Dictionary<DataServiceKey, List<DataServiceKey>>();
		var duplicatedPageObjectKeys = new HashSet<PageObjectKey>();

		project = ProjectVisitorModule.VisitPage(project, page =>
		{
			var duplications = page.Objects
			.Where(x => _pageObjectKeys.ContainsKey(x.Key))
			.Select(CreateDuplication)
			.Select(UpdateCloneDataServiceKey)
			.Select(d => UpdateClonePosition(page, d))
			.ToImmutableArray();

			// Pages with nothing to copy are returned unchanged.
			if (duplications.IsEmpty)
			{
				return page;
			}

			foreach (var duplication in duplications)
			{
				duplicatedPageObjectKeys.Add(duplication.Original.Key);
			}

			var clonedPageObjects = duplications.Select(x => x.Cloned);
			// Copies are appended after the existing objects, so originals keep their order.
			page = page.WithObjects(page.Objects.AddRange(clonedPageObjects));

			// Pairs the original key with the regenerated one. Because the key is only regenerated
			// when set, no pair is made for an unset one. A second object using the same source
			// adds its own key to the same entry.
			foreach (var mapping in duplications.Where(x => x.OriginalDataServiceKey is not null && x.Cloned is IDataDrivenPageObject).Select(x => new KeyValuePair<DataServiceKey, DataServiceKey>(x.OriginalDataServiceKey.Value, ((IDataDrivenPageObject)x.Cloned).DataSourceKey)))
			{
				if (!dataServiceDuplicationKeyMap.TryGetValue(mapping.Key, out var newKeys))
				{
					newKeys = new List<DataServiceKey>();
					dataServiceDuplicationKeyMap[mapping.Key] = newKeys;
				}

				newKeys.Add(mapping.Value);
			}

			return page;
		});

		// Duplicate page object themes for pages on which the page object was duplicated onto (target page).
		var additionalPageObjectThemes = project.Resources.GetResourceItemsOfType<PageObjectThemeResource>()
			.Where(theme => theme.HasValidSourcePageSettings && duplicatedPageObjectKeys.Contains(theme.PageObjectKey))
			.Select(theme => theme.Retarget(_pageObjectKeys[theme.PageObjectKey].NewPageObjectKey))
			.ToImmutableArray();

		if (!additionalPageObjectThemes.IsEmpty)
		{
			project = project.WithResources(project.Resources.AddResources(additionalPageObjectThemes));
		}

		// With no data-driven copies there are no data services to duplicate.
		if (dataServiceDuplicationKeyMap.Count == 0)
		{
			return project;
		}

		// Each data service whose key was mapped is copied under each new key. The original stays
		// in place, so all objects keep a data source.
		var dataServices = project.DataServices.SelectMany(x => dataServiceDuplicationKeyMap.GetValueOrDefault(x.Key, new List<DataServiceKey>())
			.Where(key => !key.IsEmpty)
			.Select(key => x.WithKey(key)));

		project = project.DataServices.AddRange(dataServices).Pipe(project.WithDataServices);
		return project;
	}

	private sealed record Duplication(IPageObject Original, IPageObject Cloned, DataServiceKey? OriginalDataServiceKey);
}

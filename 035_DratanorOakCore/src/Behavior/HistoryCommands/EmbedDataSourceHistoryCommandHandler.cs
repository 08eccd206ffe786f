/*
 * Replaces the data source behind one data-driven page object with an embedded copy of that
 * source's data. Execute hands a Process to the history context. Process finds the page object by
 * key and then its data service, and returns the project unchanged if either lookup fails.
 * Otherwise it adds a new embedded service under a fresh key and runs SwapAllDataServicesProcess.
 * That visitor repoints each data-driven page object it reaches that used the old service key, not
 * only the one named by the command.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class EmbedDataSourceHistoryCommandHandler : IHistoryCommandHandler<EmbedDataSourceCommand>
	{
		public void Execute(EmbedDataSourceCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new Process(command.PageObjectKey));
		}
		private class Process : IProjectProcess
		{
			private readonly PageObjectKey _pageObjectKey;

			public Process(PageObjectKey pageObjectKey)
			{
				_pageObjectKey = pageObjectKey;
			}

			public Project ProcessProject(Project project)
			{
				Maybe<FindResult<IDataDrivenPageObject>> findResultDataDrivenPageObject =
					project.FindPageObject<IDataDrivenPageObject>(_pageObjectKey);
				if (!findResultDataDrivenPageObject.HasValue)
					return project;
				IDataDrivenPageObject dataDrivenPageObject = findResultDataDrivenPageObject.Value.Result;

				Maybe<IDataService> findResultDataService = project.FindDataService(dataDrivenPageObject.DataSourceKey);
				if (!findResultDataService.HasValue)
					return project;
				IDataService dataService = findResultDataService.Value;

				// The embedded service gets a newly created unique key, so it never collides with
				// the service it copies.
				var embeddedDataService = new EmbeddedDataService(DataServiceKey.CreateUnique(), dataService.Data.ToEmbeddedData());
				project = project.WithDataServices(project.DataServices.Add(embeddedDataService));

				// The old service stays in the project's data services; only page object
				// references are moved to the new key.
				project = new SwapAllDataServicesProcess(dataService.Key, embeddedDataService.Key).ProcessProject(project);

				return project;
			}
		}

		private class SwapAllDataServicesProcess : ProjectVisitorProcess
		{
			private readonly DataServiceKey _newServiceKey;
			private readonly DataServiceKey _oldServiceKey;

			public SwapAllDataServicesProcess(DataServiceKey oldServiceKey, DataServiceKey newServiceKey)
			{
				_oldServiceKey = oldServiceKey;
				_newServiceKey = newServiceKey;

			}

			protected override IPageObject VisitPageObject(IPageObject pageObject)
			{
				var p = pageObject as IDataDrivenPageObject;
				if (p == null)
					return pageObject;

				// Page objects bound to other data services keep their key unchanged.
				if (!p.DataSourceKey.Equals(_oldServiceKey))
					return pageObject;

				return p.WithDataSourceKey(_newServiceKey);
			}
		}
	}
}

/*
 * Gives one page object its own copy of a data service. The old service is cloned under a freshly
 * created key, the clone is added to the project, and the page object's data source key is pointed
 * at it. The private process overrides both the project visit and the page-object visit to do
 * this.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using System;
using System.Linq;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class BreakLinkAndChangeDataServiceHistoryCommandHandler : IHistoryCommandHandler<BreakLinkAndChangeDataServiceHistoryCommand>
    {
        public void Execute(BreakLinkAndChangeDataServiceHistoryCommand command, IHistoryCommandContext ctx)
        {
            // The new unique key separates the clone from the original. The original stays in the
            // project for any other page object that uses its key.
            var cloneDataService = command.OldDataService.WithKey(DataServiceKey.CreateUnique());

            ctx.Run(new Process(command.PageObjectKey, cloneDataService));
        }

        private class Process : ProjectVisitorProcess
        {
            private readonly IDataService _dataService;
            private readonly PageObjectKey _pageObjectKey;

            public Process(PageObjectKey pageObjectKey, IDataService dataService)
            {
                _pageObjectKey = pageObjectKey;
                _dataService = dataService;
            }

            protected override IPageObject VisitPageObject(IPageObject pageObject)
            {
                if (pageObject.Key != _pageObjectKey)
                    return pageObject;

                if (!(pageObject is IDataDrivenPageObject dataDrivenPageObject))
                    throw new InvalidOperationException("Cannot set DataService on a PageObject without a DataService");

                // Only the data source key changes; the page object is not otherwise altered.
                return dataDrivenPageObject.WithDataSourceKey(_dataService.Key);
            }

            protected override Project VisitProject(Project project)
            {
                // The key was just created, so the clone is normally absent. The check still
                // prevents adding it twice.
                bool containsDataService = project.DataServices.Any(x => x.Key.Equals(_dataService.Key));
                if (!containsDataService)
                    project = project.WithDataServices(project.DataServices.Add(_dataService));

                // The clone is added first, and base.VisitProject then runs on the updated
                // project. Whatever it visits sees the clone already in place.
                return base.VisitProject(project);
            }
        }
    }
}

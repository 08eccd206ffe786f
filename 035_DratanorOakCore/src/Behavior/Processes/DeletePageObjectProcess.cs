/*
 * Deletes one page object, found by key, from a project and removes what depended on it.
 * ProcessProject locates the object and its page. It first strips, from every page, the page
 * objects that reference one of the object's plot definitions. It then re-reads the page from the
 * updated document and removes linked legends and the object itself. Last, it drops the object's
 * data service when nothing else uses it. Each step returns a new Project, and if the object or
 * its page cannot be found the project comes back unchanged.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class DeletePageObjectProcess
      : IProjectProcess
    {
        private readonly PageObjectKey _pageObjectKey;
        public DeletePageObjectProcess(PageObjectKey pageObjectKey)
        {
            _pageObjectKey = pageObjectKey;
        }

        private Project RemoveDataService(IPageObject pageObject, Project project)
        {
            if (!(pageObject is IDataDrivenPageObject dataDrivenPageObject))
                return project;

            var dataServiceKey = dataDrivenPageObject.DataSourceKey;

            // Any remaining usage keeps the service. This runs after the object has left its page,
            // so the deleted object's own usage no longer counts.
            if (project.FindDataServiceUsages(dataDrivenPageObject.DataSourceKey).Length != 0)
                return project;

            return project.Pipe(x => x
              .WithDataServices(x.DataServices.RemoveAll(ds => ds.Key == dataServiceKey))
            );
        }

        private Page RemoveLegacyLegend(Page page)
        {
            // The loop runs over a snapshot because page is replaced with a new instance on each
            // removal.
            foreach (var pageObject in page.Objects.ToArray())
            {
                if (pageObject is LegendObject legend && legend.LinkedPageObjectKey == _pageObjectKey)
                {
                    page = page.Objects.Remove(legend).Pipe(page.WithObjects);
                }
            }
            return page;
        }

        private Project RemovePlotReferences(IPageObject pageObject, Project project)
        {
            // Each reference is resolved to its parent page and page object, and references
            // missing either are skipped. Grouping by page rebuilds each page once with all its
            // referring objects removed.
            var pages = pageObject.GetPlotDefinitions()
              .SelectMany(plotDefinition => project.FindPlotDefinitionReferences(plotDefinition.Key))
              .Select(x => (Page: x.FindParent<Page>(), PageObject: x.FindParent<IPageObject>()))
              .Where(x => x.Page.HasValue && x.PageObject.HasValue)
              .GroupBy(x => x.Page.Value, x => x.PageObject.Value)
              .Select(x => x.Key.Objects.RemoveRange(x).Pipe(x.Key.WithObjects));

            var document = project.Document;

            foreach (var page in pages)
                document = document.ReplacePage(page);

            return project.WithDocument(document);
        }

        public Project ProcessProject(Project project)
        {
            if (!(project.FindPageObject(_pageObjectKey) is { HasValue: true } resultFromKey))
                return project;

            var pageObject = resultFromKey.Value.Result;

            if (!(resultFromKey.Value.FindParent<Page>() is { HasValue: true } pageResult))
                return project;

            project = RemovePlotReferences(pageObject, project);

            // The page is looked up again by key because RemovePlotReferences may have replaced
            // it. If the lookup yields no value, only the plot-reference removals are kept.
            if (!(project.Document.Pages.Where(x => x.Key == pageResult.Value.Key).MaybeExclusive() is { HasValue: true } page))
                return project;

            var renderedPage = page.Value;

            renderedPage = RemoveLegacyLegend(renderedPage);

            renderedPage = renderedPage.Objects.Remove(pageObject).Pipe(renderedPage.WithObjects);

            project = project.Document.ReplacePage(renderedPage).Pipe(project.WithDocument);

            // This must follow ReplacePage so that the usage check sees the document without the
            // deleted object.
            project = RemoveDataService(pageObject, project);

            return project;
        }
    }
}

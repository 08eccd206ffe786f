/*
 * Produces a new Project in which one chart object carries a replacement structure. Because the
 * model is immutable, the change is rebuilt upward: the chart gets the new structure, its page
 * gets the new chart, the document gets the new page, and the project gets the new document. If
 * either the chart or its parent page cannot be found, the original project is returned unchanged.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    /// <summary>
    /// This process changes <see cref="ChartStructure"/> of a chart.
    /// </summary>
    public sealed class ChangeChartStructureProcess : IProjectProcess
    {
        readonly ChartStructure _newStructure;
        readonly PageObjectKey _pageObjectKey;

        /// <summary>
        /// Constructs the process
        /// </summary>
        /// <param name="pageObjectKey">The object to modify</param>
        /// <param name="newStructure">The structure to apply to the chart</param>
        public ChangeChartStructureProcess(PageObjectKey pageObjectKey, ChartStructure newStructure)
        {
            _pageObjectKey = pageObjectKey;
            // A null structure is rejected here, at construction, rather than when the process
            // runs.
            _newStructure = newStructure ?? throw new ArgumentNullException(nameof(newStructure));
        }

        /// <inheritdoc />
        public Project ProcessProject(Project project)
        {
            // The find result keeps the chart's position in the model, so the page that contains
            // it can be reached from it further down.
            var chartObjectFindResult = project.FindPageObject<ChartObject>(_pageObjectKey);
            if (!chartObjectFindResult.HasValue)
                return project;

            var chartObject = chartObjectFindResult.Value.Result;
            var newChartObject = chartObject.WithStructure(_newStructure);

            var pageFindResult = chartObjectFindResult.Value.FindParent<Page>();
            if (!pageFindResult.HasValue)
                return project;

            var oldPage = pageFindResult.Value;
            // Replace swaps the old chart for the new one in place, so the page's other objects
            // stay as they are.
            var newPage = oldPage.WithObjects(oldPage.Objects.Replace(chartObject, newChartObject));

            var newDocument = project.Document.WithPages(project.Document.Pages.Replace(oldPage, newPage));
            return project.WithDocument(newDocument);
        }
    }
}

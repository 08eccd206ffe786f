/*
 * Removes one page object from a project and then clears what depended on it. The visit captures
 * the removed object, and its type decides the follow-up. A chart drops plot-reference objects for
 * its own plot definition. Any other modifiable object drops those for each plot definition its
 * modifiers provide, and also drops legends linked to it. A data-driven object additionally has
 * its data service removed, and the theme resource for the key is removed in every case.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Resources.ResourceItems;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class RemovePageObjectProcess : IProcess<Project, Project>
{
    private readonly PageObjectKey _pageObjectKey;

    public RemovePageObjectProcess(PageObjectKey pageObjectKey)
    {
        _pageObjectKey = pageObjectKey;
    }

    public Project Resolve(Project project)
    {
        // This is set inside the visitor. It stays null when no page object has the key, and then
        // only the theme resource removal below runs.
        IPageObject? removedPageObject = null;
        // Remove page object
        project = project.VisitPageObject(pageObject =>
        {
            if (pageObject.Key != _pageObjectKey)
            {
                return pageObject;
            }

            removedPageObject = pageObject;
            return null;
        });

        // Because of the else, a chart object never takes the modifier branch below, whatever
        // other interfaces it has.
        if (removedPageObject is ChartObject chartObject)
        {
            // Remove plot definition reference pageObjects that references the chart object's plot-def
            var removePlotReferencePageObjectsProcess = new RemovePlotReferencePageObjectsProcess(chartObject.Structure.PlotDefinition.Key);
            project = removePlotReferencePageObjectsProcess.Resolve(project);
        }
        else if (removedPageObject is IModifiablePageObject modifiablePageObject)
        {
            // Remove related page objects that has the removed page objects plot-def as reference
            project = modifiablePageObject.Modifiers
                .Flatten()
                .OfType<IPlotDefinitionProvider>()
                .Select(x => new RemovePlotReferencePageObjectsProcess(x.PlotDefinition.Key))
                .Pipe(x => CompositeProjectProcess.Create(x))
                .Resolve(project);

            // Remove legacy linked page objects that are linked to the removed page object
            var removeLegacyLinkedPageObjectsProcess = new RemoveLegacyLinkedObjectsProcess(_pageObjectKey);
            project = removeLegacyLinkedPageObjectsProcess.Resolve(project);
        }

        // This check stands apart from the chain above, so a chart or modifiable object that is
        // also data-driven has its data service removed as well.
        if (removedPageObject is IDataDrivenPageObject dataDrivenPageObject)
        {
            var removeDataServiceProcess = new DataServiceProcesses.RemoveDataServiceProcess(dataDrivenPageObject.DataSourceKey);
            project = removeDataServiceProcess.Resolve(project);
        }

        // Remove themeResource of the pageObject
        project = project.WithResources(project.Resources.RemoveResource(PageObjectThemeResource.CreateResourceKey(_pageObjectKey)));
        return project;
    }
}

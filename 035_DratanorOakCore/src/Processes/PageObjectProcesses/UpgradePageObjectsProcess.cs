/*
 * Upgrades the page objects behind one key in a project. Resolve inspects the project result for
 * that key. An agenda page or agenda table-of-contents result expands into every chapter and
 * table-of-contents page object it lists, each upgraded through one composed process. Any other
 * result upgrades just the keyed object. Both paths run against input.Project and return a new
 * Project.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Upgrades;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class UpgradePageObjectsProcess : IProcess<ProjectResult, Project>
{
    private readonly PageObjectKey _pageObjectKey;
    private readonly IPageObjectUpgrader _pageObjectUpgrader;
    private readonly IResultInspection _resultInspection;

    public UpgradePageObjectsProcess(
        PageObjectKey pageObjectKey,
        IPageObjectUpgrader pageObjectUpgrader,
        IResultInspection resultInspection)
    {
        _pageObjectKey = pageObjectKey;
        _pageObjectUpgrader = pageObjectUpgrader;
        _resultInspection = resultInspection;
    }

    private Project UpgradePageObjects(ProjectResult input, IEnumerable<PageObjectKey> pageObjectKeys)
    {
        var upgradePageObjectProcess = new UpgradePageObjectProcess(_pageObjectUpgrader);

        // Each key gets a ChangePageObjectProcess sharing one UpgradePageObjectProcess.
        // CompositeProcess.Create combines them into one process that is resolved once against the
        // project.
        return pageObjectKeys
            .Select(x => new ChangePageObjectProcess(x, upgradePageObjectProcess))
            .Pipe(CompositeProcess.Create)
            .Resolve(input.Project);
    }

    private Project UpgradeSinglePageObject(ProjectResult input)
    {
        var upgradePageObjectProcess = new UpgradePageObjectProcess(_pageObjectUpgrader);

        var process = new ChangePageObjectProcess(_pageObjectKey, upgradePageObjectProcess);

        return process.Resolve(input.Project);
    }

    public Project Resolve(ProjectResult input)
    {
        AgendaPageObjectResult? agendaPageObject = null;
        AgendaTableOfContentObjectResult? agendaTableOfContentObject = null;

        var resultObject = _resultInspection.FindPageObjectResult(input, _pageObjectKey);

        if (resultObject is AgendaPageObjectResult agendaPageObjectResult)
        {
            agendaPageObject = agendaPageObjectResult;
        }
        else if (resultObject is AgendaTableOfContentObjectResult agendaTableOfContentObjectResult)
        {
            agendaTableOfContentObject = agendaTableOfContentObjectResult;
        }

        // Only the two agenda result types trigger the expansion; a null or any other result falls
        // through to the single-object upgrade.
        if (agendaPageObject is null && agendaTableOfContentObject is null)
        {
            return UpgradeSinglePageObject(input);
        }

        var chapterResults = ImmutableList<AgendaStructureChapterResult>.Empty;
        var tocResults = ImmutableList<AgendaTableOfContentResult>.Empty;

        if (agendaPageObject is not null)
        {
            chapterResults = agendaPageObject.StructureResult.Chapters;
            tocResults = agendaPageObject.StructureResult.TableOfContents;
        }
        else
        if (agendaTableOfContentObject is not null)
        {
            chapterResults = agendaTableOfContentObject.StructureResult.Chapters;
            tocResults = agendaTableOfContentObject.StructureResult.TableOfContents;
        }

        // Chapter keys need ToPageObjectKey, while table-of-contents keys are already page object
        // keys; chapters come first, then tables of contents. The list holds only these keys, so
        // the keyed agenda object itself is upgraded only if it appears among them.
        var pageObjectKeys = chapterResults.Select(x => x.Key.ToPageObjectKey())
            .Concat(tocResults.Select(x => x.Key));

        return UpgradePageObjects(input, pageObjectKeys);
    }
}

/*
 * Updates a project after a page object's modifier and plot definition change, in two passes over
 * its page objects. First, each legend linked to the page object whose modifier key equals the new
 * modifier's key is recreated through LegendObject.Create. The new legend keeps the old legend's
 * key and the page object key, takes the stored localization, and copies only the old position.
 * Then every plot-reference object that points at the old plot definition is repointed to the new
 * one.
 */
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class ReplaceLegendObjectsProcess : IProcess<Project, Project>
{
    private readonly LocalizationInfo _localizationInfo;
    private readonly IModifier _newModifier;
    private readonly PlotDefinitionKey _newPlotDefinitionKey;
    private readonly PlotDefinitionKey _oldPlotDefinitionKey;
    private readonly PageObjectKey _pageObjectKey;

    public ReplaceLegendObjectsProcess(
        PageObjectKey pageObjectKey,
        IModifier newModifier,
        PlotDefinitionKey oldPlotDefinitionKey,
        PlotDefinitionKey newPlotDefinitionKey,
        LocalizationInfo localizationInfo)
    {
        _pageObjectKey = pageObjectKey;
        _newModifier = newModifier;
        _oldPlotDefinitionKey = oldPlotDefinitionKey;
        _newPlotDefinitionKey = newPlotDefinitionKey;
        _localizationInfo = localizationInfo;
    }

    public Project Resolve(Project project)
    {
        project = project.VisitPageObject<LegendObject>(legendObject =>
        {
            if (legendObject.LinkedPageObjectKey != _pageObjectKey)
            {
                return legendObject;
            }

            // Legends linked to this page object but tied to another modifier fall through and are
            // kept as they are.
            if (legendObject.ModifierKey == _newModifier.GetKey())
            {
                // Only Key, ModifierKey and Position are carried over from the old legend;
                // everything else comes from Create with the stored localization.
                var replacedLegendObject = (LegendObject)LegendObject.Create(legendObject.Key, _pageObjectKey, legendObject.ModifierKey, _localizationInfo)
                    .WithPosition(legendObject.Position);

                return replacedLegendObject;
            }

            return legendObject;
        });

        // This second pass covers every plot-reference object in the project that points at the
        // old key, not only those linked to this page object.
        project = project.VisitPageObject<IPlotReferencePageObject>(referenceObject =>
        {
            if (referenceObject.PlotKey != _oldPlotDefinitionKey)
            {
                return referenceObject;
            }

            return (IPlotReferencePageObject)referenceObject.WithPlotKey(_newPlotDefinitionKey);
        });

        return project;
    }
}

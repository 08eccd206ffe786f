/*
 * Resets the category axis of one plot definition, found by key within a project, to automatic
 * settings that keep only the axis placement. Resolve passes ProcessPlotDefinition to
 * ProjectVisitorModule.VisitPlotDefinition and returns the project it yields.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class ResetCategoryAxisProcess : IProcess<Project, Project>
{
    private readonly PlotDefinitionKey _plotDefinitionKey;

    public ResetCategoryAxisProcess(PlotDefinitionKey plotDefinitionKey)
    {
        _plotDefinitionKey = plotDefinitionKey;
    }

    private IPlotDefinition ProcessPlotDefinition(IPlotDefinition plotDefinition)
    {
        // Definitions with another key, or without a category axis, are returned unchanged.
        if (plotDefinition.Key != _plotDefinitionKey)
        {
            return plotDefinition;
        }

        if (plotDefinition is not IPlotDefinitionWithCategoryAxis hasCategoryAxis)
        {
            return plotDefinition;
        }

        return hasCategoryAxis.WithCategoryAxis(ResetAxis(hasCategoryAxis.CategoryAxis));
    }

    private ICategoryAxisSettings ResetAxis(ICategoryAxisSettings axis)
    {
        // Every other setting of the old axis is dropped, and only Placement carries over into the
        // new automatic axis.
        return AutomaticCategoryAxisSettings.Create(axis.Placement);
    }

    public Project Resolve(Project project)
    {
        return ProjectVisitorModule.VisitPlotDefinition(project, ProcessPlotDefinition);
    }
}

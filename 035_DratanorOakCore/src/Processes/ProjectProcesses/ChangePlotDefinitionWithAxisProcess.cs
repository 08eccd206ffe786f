using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Processes the plot definitions that hold the value axis with the given key, wherever in the project they stand.
/// </summary>
public sealed class ChangePlotDefinitionWithAxisProcess(ValueAxisKey valueAxisKey, IProcess<IPlotDefinition, IPlotDefinition> process)
    : IProcess<Project, Project>
{
    public Project Resolve(Project input)
        => input.VisitPlotDefinition(new ProjectVisitorModule.PlotDefinitionVisitor(x =>
            x.ValueAxisSettings.Any(axis => axis.Key == valueAxisKey) ? process.Resolve(x) : x));
}

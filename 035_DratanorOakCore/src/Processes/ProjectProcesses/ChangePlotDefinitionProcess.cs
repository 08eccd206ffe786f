using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Processes only the plot definition with the matching key, wherever in the project it stands.
/// </summary>
public sealed class ChangePlotDefinitionProcess : IProcess<Project, Project>
{
    private readonly PlotDefinitionKey _plotDefinitionKey;
    private readonly IProcess<IPlotDefinition, IPlotDefinition> _process;

    /// <summary>
    /// Shortcut to the typed variant, so only plot definitions of type T are visited.
    /// </summary>
    public static ChangePlotDefinitionProcess<T> Create<T>(PlotDefinitionKey plotDefinitionKey, IProcess<T, T> process)
        where T : class, IPlotDefinition
    {
        return new ChangePlotDefinitionProcess<T>(plotDefinitionKey, process);
    }

    public ChangePlotDefinitionProcess(PlotDefinitionKey plotDefinitionKey, IProcess<IPlotDefinition, IPlotDefinition> process)
    {
        _plotDefinitionKey = plotDefinitionKey;
        _process = process;
    }

    public Project Resolve(Project input)
    {
        return input.VisitPlotDefinition(new ProjectVisitorModule.PlotDefinitionVisitor(x =>
            x.Key == _plotDefinitionKey ? _process.Resolve(x) : x));
    }
}

/// <summary>
/// Processes only the plot definition of type T with the matching key; a plot definition of
/// another type is never passed to the inner process.
/// </summary>
public sealed class ChangePlotDefinitionProcess<T> : IProcess<Project, Project>
    where T : class, IPlotDefinition
{
    private readonly PlotDefinitionKey _plotDefinitionKey;
    private readonly IProcess<T, T> _process;

    public ChangePlotDefinitionProcess(PlotDefinitionKey plotDefinitionKey, IProcess<T, T> process)
    {
        _plotDefinitionKey = plotDefinitionKey;
        _process = process;
    }

    public Project Resolve(Project input)
    {
        return input.VisitPlotDefinition(new ProjectVisitorModule.PlotDefinitionVisitor<T>(x =>
            x.Key == _plotDefinitionKey ? _process.Resolve(x) : x));
    }
}

using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Keeps a plot definition key to one page object: a plot definition of that key held by any other
/// page object (e.g. one copied without new keys) is replaced there by a unique clone, so that
/// whatever refers to the key (a legend) refers to the given page object's plot alone.
/// </summary>
public sealed class MaintainPlotDefinitionIntegrityProcess(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IUniqueCloner<IPlotDefinition> plotDefinitionUniqueCloner)
	: IProcess<Project, Project>
{
	private readonly PageObjectKey _pageObjectKey = pageObjectKey;

	private readonly PlotDefinitionKey _plotDefinitionKey = plotDefinitionKey;

	private readonly IUniqueCloner<IPlotDefinition> _plotDefinitionUniqueCloner = plotDefinitionUniqueCloner;

	public Project Resolve(Project project)
	{
		return project.VisitPlotDefinition(new ProjectVisitorModule.PlotDefinitionPathVisitor((_, pageObjectKey, plotDefinition) =>
			plotDefinition.Key != _plotDefinitionKey || pageObjectKey == _pageObjectKey
				? plotDefinition
				: _plotDefinitionUniqueCloner.CloneWithKeyMap(plotDefinition, _plotDefinitionUniqueCloner.GenerateKeyMap(plotDefinition))));
	}
}

/*
 * Visits the project's page objects through ProjectVisitorModule.VisitPageObject with a callback
 * that returns null for each IPlotDefinitionReference whose PlotKey equals the key given at
 * construction, and the same reference otherwise.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class RemovePlotDefinitionReferenceObjectsProcess : IProcess<Project, Project>
{
	private readonly PlotDefinitionKey _plotKey;

	public RemovePlotDefinitionReferenceObjectsProcess(PlotDefinitionKey plotKey)
	{
		_plotKey = plotKey;
	}

	public Project Resolve(Project project)
	{
		project = ProjectVisitorModule.VisitPageObject(
			project,
			(IPlotDefinitionReference plotDefinitionReference) =>
			{
				// References to any other plot pass through unchanged; only a key match yields
				// null.
				if (plotDefinitionReference.PlotKey != _plotKey)
				{
					return plotDefinitionReference;
				}

				return null;
			});

		return project;
	}
}

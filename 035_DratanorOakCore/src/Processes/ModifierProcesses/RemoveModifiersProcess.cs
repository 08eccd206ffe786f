/*
 * Removes every modifier whose key is in the set from the whole project, then cleans up what
 * depended on them: page objects that reference the plot of any removed plot-definition provider,
 * and legacy linked objects for each requested key.
 */
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Processes.ModifierProcesses;

public sealed class RemoveModifiersProcess(ImmutableHashSet<ModifierKey> modifierKeys)
	: IProcess<Project, Project>
{
	private readonly ImmutableHashSet<ModifierKey> _modifierKeys = modifierKeys;

	public Project Resolve(Project project)
	{
		// visit the modifiers and remove them from the overall project
		ImmutableList<IModifier> removedModifiers = ImmutableList<IModifier>.Empty;
		project = ProjectVisitorModule.VisitModifier(project, modifier =>
		{
			if (!_modifierKeys.Contains(modifier.GetKey()))
			{
				return modifier;
			}

			// Each match is recorded before null is returned for it, so the plot cleanup below
			// sees exactly the modifiers that were found and removed.
			removedModifiers = removedModifiers.Add(modifier);
			return null;
		});
		
		// This step covers only modifiers that were actually removed, whereas the legacy cleanup
		// that follows runs for every requested key, including keys that were never found.
		project = removedModifiers
			.OfType<IPlotDefinitionProvider>()
			.Select(x => new RemovePlotReferencePageObjectsProcess(x.PlotDefinition.Key))
			.Pipe(CompositeProjectProcess.Create)
			.Resolve(project);
		
		// now clear out any legacy page objects and linkages
		project = _modifierKeys
			.Select(x => new RemoveLegacyLinkedObjectsForModifierProcess(x))
			.Pipe(CompositeProjectProcess.Create)
			.Resolve(project);

		return project;
	}
}

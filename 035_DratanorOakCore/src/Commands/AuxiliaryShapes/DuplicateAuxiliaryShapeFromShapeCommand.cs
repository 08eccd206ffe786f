/*
 * Duplicates an auxiliary shape that is given as an object rather than by key. The handler copies
 * the shape under a new unique key and adds the copy. If the original key has a style in the
 * target plot definition, it sets that style on the copy. Both steps are wrapped in one
 * ChangePlotDefinitionProcess.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed record DuplicateAuxiliaryShapeFromShapeCommand(IAuxiliaryShape Shape, PlotDefinitionKey PlotDefinitionKey);

[VisualizeProgress]
[TrackMetric("{C03461B4-A0DC-45A5-8164-50351C6ECEC2}")]
[RequiredLicenseCapability(LicenseCapability.Duplication)]
[AutoRegister(LifestyleType.Scoped,
			  typeof(ICommandHandlerBase<DuplicateAuxiliaryShapeFromShapeCommand, ICommandContext>),
			  false, "CommandHandlers")]
public sealed class DuplicateAuxiliaryShapeFromShapeCommandHandler(IAuxiliaryShapeStyleInspector styleInspector) : ICommandHandler<DuplicateAuxiliaryShapeFromShapeCommand, ICommandContext>
{
	private IEnumerable<IProcess<IPlotDefinition, IPlotDefinition>> GetProcesses(DuplicateAuxiliaryShapeFromShapeCommand command)
	{
		var newKey = AuxiliaryShapeKey.CreateUnique();
		// The style is looked up through the supplied shape's own key, because the copy's key is
		// new and carries no style yet.
		var style = styleInspector.GetStyle(command.Shape.Key, command.PlotDefinitionKey);

		// Create new shape with new key
		var newShape = command.Shape.WithKey(newKey);
		yield return new AddAuxiliaryShapeProcess(newShape);

		// Apply style to new auxiliary shape.
		if (style is not null)
			yield return new Processes.PlotDefinitionProcesses.AuxiliaryShapes.SetAuxiliaryShapeStyleProcess(newKey, style);
	}

	public void Execute(DuplicateAuxiliaryShapeFromShapeCommand command, ICommandContext commandContext)
	{
		var processes = GetProcesses(command);
		// The add process is yielded unconditionally, so this sequence is never empty and the
		// check does not return early here.
		if (!processes.Any())
			return;

		commandContext.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, CompositeProcess.Create(processes)));
	}
}

/*
 * Turns a request to add one auxiliary shape into a run on the context. The handler gets a shape
 * from the command's template through the injected cloner. It wraps an add-shape process inside a
 * plot-definition change keyed by the command, and hands that to the context to run.
 */
#region

using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

#endregion

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public record AddAuxiliaryShapeCommand(PlotDefinitionKey PlotDefinitionKey, ITemplate<IAuxiliaryShape> Template);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddAuxiliaryShapeCommand, ICommandContext>))]
[TrackMetric("f01f109b-6065-480d-bd48-713185b080cc")]
[VisualizeProgress]
public sealed class AddAuxiliaryShapeCommandHandler : ICommandHandler<AddAuxiliaryShapeCommand, ICommandContext>
{
	private readonly IUniqueCloner<IAuxiliaryShape> _uniqueCloner;

	public AddAuxiliaryShapeCommandHandler(IUniqueCloner<IAuxiliaryShape> uniqueCloner)
	{
		_uniqueCloner = uniqueCloner;
	}

	public void Execute(AddAuxiliaryShapeCommand command, ICommandContext ctx)
	{
		// The template itself is not inserted; the clone obtained through the cloner is the shape
		// that gets added.
		IAuxiliaryShape shape = command.Template.GetUniqueClone(_uniqueCloner);
		ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new AddAuxiliaryShapeProcess(shape)));
	}
}

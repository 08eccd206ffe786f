/*
 * Adds a callout, made of a rectangle and an arrow, to one plot definition in a single run. Both
 * shapes are cloned from their templates, and the arrow is re-pointed to start at the rectangle's
 * key. The two add processes are then combined into one composite, wrapped in a plot-definition
 * change and run by the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public readonly record struct AddCalloutAuxiliaryShapeCommand(
	PlotDefinitionKey PlotDefinitionKey,
	ITemplate<IAuxiliaryShape> RectTemplate,
	ITemplate<IAuxiliaryShape> ArrowTemplate);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddCalloutAuxiliaryShapeCommand, ICommandContext>))]
[TrackMetric("d036327b-d992-49d0-a7ff-0780ca2cea2c")]
[VisualizeProgress]
public sealed class AddCalloutAuxiliaryShapeCommandHandler : ICommandHandler<AddCalloutAuxiliaryShapeCommand, ICommandContext>
{
	private readonly IUniqueCloner<IAuxiliaryShape> _uniqueCloner;

	public AddCalloutAuxiliaryShapeCommandHandler(IUniqueCloner<IAuxiliaryShape> uniqueCloner)
	{
		_uniqueCloner = uniqueCloner;
	}

	public void Execute(AddCalloutAuxiliaryShapeCommand command, ICommandContext ctx)
	{
		IAuxiliaryShape arrowShape =
			command.ArrowTemplate.GetUniqueClone(_uniqueCloner);
		// The rectangle is cloned before the binding step because the arrow's start point needs
		// the rectangle clone's key.
		IAuxiliaryShape rectShape =
			command.RectTemplate.GetUniqueClone(_uniqueCloner);

		// Bind arrow to the rectangle
		if (arrowShape is ArrowAuxiliaryShape original)
		{
			// Only an ArrowAuxiliaryShape gets bound; a shape of any other type from the arrow
			// template is added unchanged. The record copy keeps every other property and replaces
			// only From.
			arrowShape = original with
			{
				From = new AuxiliaryShapeRelativeInteractionPoint(rectShape.Key)
			};
		}
		AddAuxiliaryShapeProcess addArrowAuxiliaryShapeProcess = new(arrowShape);
		AddAuxiliaryShapeProcess addRectAuxiliaryShapesProcess = new(rectShape);

		// Create a composite process
		CompositePlotDefinitionProcess compositeProcess = CompositePlotDefinitionProcess.Create([addArrowAuxiliaryShapeProcess, addRectAuxiliaryShapesProcess]);

		// Run the process
		ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, compositeProcess));
	}
}

/*
 * Applies a new size mode to the rectangle auxiliary shapes that a target selects in one plot
 * definition. Execute finds the plot definition through the injected result inspector and narrows
 * its auxiliary shapes to those the target picks. It then runs one composite process built from
 * per-shape change processes. GetProcesses lazily yields a change for each rectangle. For an
 * auto-height mode it first copies the rectangle's current rendered width into the mode, read from
 * the plot's arrange data.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

[VisualizeProgress]
[TrackMetric("36942C25-8009-4662-816B-7E4E0499FA13")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeSizeModeCommand, ICommandContext>))]
public sealed class SetAuxiliaryShapeSizeModeCommandHandler(
    IResultInspector resultInspector)
    : ICommandHandler<SetAuxiliaryShapeSizeModeCommand, ICommandContext>
{
    private IEnumerable<ChangeAuxiliaryShapeProcess> GetProcesses(IEnumerable<IAuxiliaryShape> auxiliaryShapes,
        IAuxiliaryShapeSizeMode sizeMode, PlotDefinitionKey plotDefinitionKey)
    {
        foreach (var auxiliaryShape in auxiliaryShapes)
        {
            // Shapes other than rectangles are skipped, so they get no change process.
            if (auxiliaryShape is not RectangleAuxiliaryShape rectangleAuxiliaryShape) continue;

            var shapeSizeMode = sizeMode;

            if (sizeMode is AutoHeightSizeMode autoHeightSizeMode)
            {
                var plotVectorArrangePackage = resultInspector.FindVectorArrangeDataForPlot(plotDefinitionKey)
                    .FirstOrDefault();

                var rectangleAuxiliaryShapeMapElement = plotVectorArrangePackage?.ArrangeMap
                    .OfType<PlotRendering.Mapping.AuxiliaryShapes.RectangleAuxiliaryShapeMapElement>()
                    .FirstOrDefault(x => x.AuxiliaryShape.Key == rectangleAuxiliaryShape.Key);

                if (rectangleAuxiliaryShapeMapElement is not null)
                {
                    // Fills Width from the rendered bounds: a rectangle drawn 120 wide gets an
                    // AutoHeightSizeMode with Width 120. If no arrange data or map element matches
                    // the key, the mode is used as passed.
                    shapeSizeMode = autoHeightSizeMode with { Width = rectangleAuxiliaryShapeMapElement.Bounds.Width };
                }
            }

            yield return new ChangeAuxiliaryShapeProcess(rectangleAuxiliaryShape with
            {
                SizeMode = shapeSizeMode
            });
        }
    }
    
    public void Execute(SetAuxiliaryShapeSizeModeCommand command, ICommandContext ctx)
    {
        var auxiliaryShapeFindResult = resultInspector.FindPlotDefinition(command.PlotDefinitionKey);

        // If the plot definition is not found, nothing runs.
        if (auxiliaryShapeFindResult is null) return;

        var auxiliaryShapes = AuxiliaryShapeModule.GetAuxiliaryShapesFromTarget(command.Target,
            auxiliaryShapeFindResult.PlotDefinition.AuxiliaryShapes);

        // GetProcesses is an iterator, so its lookups happen when the sequence is enumerated, not
        // at this call.
        ctx.Run(CompositeProjectProcess.Create(GetProcesses(auxiliaryShapes, command.SizeMode, command.PlotDefinitionKey)));
    }
}

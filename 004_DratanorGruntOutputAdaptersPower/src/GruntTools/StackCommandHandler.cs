/*
 * Stacks the current slide selection around its reference object. It applies the new bounds
 * through a SetBoundsCommand sent to the command context.
 */
using Dratanor.Analytics;
using System;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    [TrackMetric("3d320d00-3f96-4554-86bd-ce3a82ebdbba")]
    [VisualizeProgress]
    public sealed class StackCommandHandler : ICommandHandler<StackCommand, ICommandContext>
    {
        private readonly IConfiguration _configuration;
        private readonly ISlideInterfaceModel _slideInterfaceModel;

        public StackCommandHandler(IConfiguration configuration, ISlideInterfaceModel slideInterfaceModel)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof(slideInterfaceModel));
        }

        public void Execute(StackCommand command, ICommandContext ctx)
        {
            var selectionsModel = _slideInterfaceModel.Selections;
            var selections = selectionsModel.ToImmutableArray();
            // Stacking needs at least two shapes. With fewer shapes, with no reference object, or
            // with a reference outside the selection, the handler returns without any change.
            if (selections.Length < 2)
            {
                return;
            }

            var optionalReference = selectionsModel.ReferenceObject;
            if (!optionalReference.HasValue)
            {
                return;
            }

            var reference = optionalReference.Value;
            // This index into the selections is used as the key index into the converted bounds,
            // so the conversion must keep element order and count.
            var index = selections.IndexOf(reference);
            if (index == -1)
            {
                return;
            }

            var bounds = selections.ToBoundsRepresentation(_configuration);
            // KeyShapeStacking returns the new bounds ordered by position along the axis, not in
            // selection order.
            var stackCommand = new SetBoundsCommand(new KeyShapeStacking().Stack(bounds, index, command.Orientation));
            ctx.Execute(stackCommand);
        }
    }
}

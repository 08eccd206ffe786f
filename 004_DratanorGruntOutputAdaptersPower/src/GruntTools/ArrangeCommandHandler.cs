/*
 * Reorders the stacking of the selected shapes on the active slide. It uses the z-order action
 * carried by the command and then resynchronizes the slide's shapes. It does nothing when there is
 * no active slide or no selection.
 */
using Dratanor.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	[VisualizeProgress]
	[TrackMetric("9831c277-2a2c-4ed4-a029-82cc710a22aa")]
	public sealed class ArrangeCommandHandler :
		ICommandHandler<ArrangeCommand, ICommandContext>
	{
		private readonly IDocumentWindow _documentWindow;
		private readonly ISlideInterfaceModel _slideInterfaceModel;
		
		public ArrangeCommandHandler(ISlideInterfaceModel slideInterfaceModel, IDocumentWindow documentWindow)
		{
			_slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof(slideInterfaceModel));
			_documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
		}
		
		public void Execute(ArrangeCommand command, ICommandContext ctx)
		{
			var selection = _documentWindow.Presentation;
			var cmd = command.ZOrderCommand;
			var targets = _slideInterfaceModel.Selections.ToImmutableArray();
			var slide = _documentWindow.ActiveSlide;
			
			if (slide == null)
			{
				return;
			}
			
			if (targets.Length < 1)
			{
				return;
			}

			var objects = targets.Select(x => x.Shape).ToImmutableArray();
			
			// The history step is opened only after both early exits, so an empty selection or a
			// missing slide records no step.
			ctx.EnsureHistoryStep();
			// All selected shapes are reordered together as one range in a single ZOrder call, and
			// the range is disposed right after.
			using (var range = slide.Shapes.Range(objects))
			{
				range.ZOrder(cmd);
			}
			
			// Every shape on the slide is synchronized, not just the moved ones, because
			// reordering the selection also changes where the others sit in the stack.
			foreach (var item in slide.Shapes)
			{
				item.ForceSynchronize();
			}
		}
	}
}

/*
 * Applies a batch of recorded bounds to presentation objects inside a history step obtained from
 * the context. Empty batches return before any step is ensured; otherwise each object is moved,
 * then resized, from its rectangle.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
	using System.Collections.Immutable;
	using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
	using Dratanor.Oak.Core.Behavior;

	public sealed class SetShapeBoundsHistoryCommand
	{
		public SetShapeBoundsHistoryCommand(ImmutableArray<NativeBoundsRepresentation> items)
		{
			Items = items;
		}

		public ImmutableArray<NativeBoundsRepresentation> Items { get; }
	}

	public sealed class SetShapeBoundsHistoryCommandHandler : IHistoryCommandHandler<SetShapeBoundsHistoryCommand>
	{
		public void Execute(SetShapeBoundsHistoryCommand command, IHistoryCommandContext ctx)
		{
			if (command.Items.Length == 0)
				return;

			ctx.EnsureHistoryStep();

			foreach (NativeBoundsRepresentation item in command.Items)
			{
				Dratanor.PowerPoint.Augmentation.IObject shapeObject = item.Object;
				Dratanor.Library.Geometry.Rectangle bounds = item.Bounds;
				// Rectangle values are narrowed to float. Position is set from Left and Top before
				// size is set from Width and Height.
				shapeObject.SetPosition((float)bounds.Left, (float)bounds.Top);
				shapeObject.SetSize((float)bounds.Width, (float)bounds.Height);
			}
		}
	}
}

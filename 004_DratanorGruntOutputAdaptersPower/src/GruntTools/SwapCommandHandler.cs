/*
 * Swaps the positions and z-order of exactly two selected slide objects, and otherwise does
 * nothing. New positions are computed by SwapService from each object's bounds and applied through
 * a SetBoundsCommand run in the command context. The two z-order positions are then exchanged
 * directly on the shapes.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	using System.Collections.Immutable;
	using Dratanor.Analytics;
	using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
	using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools.Swap;
	using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
	using Dratanor.Oak.Core.Behavior;
	using Dratanor.Oak.Core.Configuration;

	/// <summary>
	/// <see cref="ICommandHandler{TCommand,TCommandContext}"/> that swaps the positions and z-order of two selected objects.
	/// </summary>
	[VisualizeProgress]
    [TrackMetric("a8bd663f-be2c-478c-8db1-158c17b897e4")]
	public sealed class SwapCommandHandler : ICommandHandler<SwapCommand, ICommandContext>
	{
		private readonly IConfiguration _configuration;
		private readonly ISlideInterfaceModel _slideInterfaceModel;

		/// <summary>
		/// Creates a new instance of <see cref="SwapCommandHandler" />.
		/// </summary>
		/// <param name="configuration">The <see cref="IConfiguration" /> representing user-level configuration.</param>
		/// <param name="slideInterfaceModel">The <see cref="ISlideInterfaceModel"/> of the current slide.</param>
		public SwapCommandHandler(IConfiguration configuration, ISlideInterfaceModel slideInterfaceModel)
		{
			_configuration = configuration ?? throw new System.ArgumentNullException(nameof(configuration));
			_slideInterfaceModel = slideInterfaceModel ?? throw new System.ArgumentNullException(nameof(slideInterfaceModel));
		}

		private void SwapPositions(ICommandContext ctx, ISlideObject slideObjectA, ISlideObject slideObjectB)
		{
			// Both bounds are built with the user configuration.
			var boundsA = slideObjectA.ToBoundsRepresentation(_configuration);
			var boundsB = slideObjectB.ToBoundsRepresentation(_configuration);
			var swapService = new SwapService();
			// Example: A has center (100,100) and size 50×20, and B has center (300,200) and size
			// 80×40. A moves to left 275, top 190, and B moves to left 60, top 80; both sizes are
			// unchanged.
			var newBounds = swapService.SwapCenter(boundsA, boundsB);
			var setBoundsCommand = new SetBoundsCommand(newBounds);
			ctx.Execute(setBoundsCommand);
		}

		private static void SwapZOrder(
			ICommandContext ctx,
			ISlideObject slideObjectA,
			ISlideObject slideObjectB)
		{
			// A's position is held first because the next line overwrites it.
			var zOrderA = slideObjectA.Shape.ZOrderPosition;
			slideObjectA.Shape.ZOrderPosition = slideObjectB.Shape.ZOrderPosition;
			slideObjectB.Shape.ZOrderPosition = zOrderA;
		}

		/// <summary>
		///   <see cref="ICommandHandler{TCommand, TCommandContext}" />.
		/// </summary>
		public void Execute(SwapCommand command, ICommandContext ctx)
		{
			var selections = _slideInterfaceModel.Selections
				.ToImmutableArray();
			// Zero, one, or three or more selections leave the slide unchanged without any
			// message.
			if (selections.Length != 2)
			{
				return;
			}
			var sa = selections[0];
			var sb = selections[1];
			// Positions are swapped first, then z-order, always with the first selection as A.
			SwapPositions(ctx, sa, sb);
			SwapZOrder(ctx, sa, sb);
		}
	}
}

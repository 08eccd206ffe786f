using Dratanor.Analytics;
using Dratanor.Input;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.UI.Controls;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class DistributeCommand
	{
		internal DistributeCommand(Orientation orientation)
		{
			Orientation = orientation;
		}

		public Orientation Orientation { get; }
	}

	/// <summary>
	/// Directions can be switched
	/// Naming conventions stay horizontal = horizontal positions (x axis positions, left, right, center);
	/// horizontal dimension is meant to be width, vertical = vertical positions (y axis, top, bottom, center)
	/// vertical dimension is meant to be height.
	/// right + left = width, bottom + top = height
	/// </summary>
	[VisualizeProgress]
	[TrackMetric("bcaa656f-eed0-4a53-9886-036e242b95fe")]
	public sealed class DistributeCommandHandler : ICommandHandler<DistributeCommand, ICommandContext>
	{
		private readonly IConfiguration _configuration;
		private readonly IDocumentWindow _documentWindow;
		private readonly ISlideInterfaceModel _slideInterfaceModel;

		public DistributeCommandHandler(
			IConfiguration configuration,
			ISlideInterfaceModel slideInterfaceModel,
			IDocumentWindow documentWindow)
		{
			_configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
			_slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof(slideInterfaceModel));
			_documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
		}

		/// <summary>
		/// The span is the whole slide along the chosen axis. In RespectConstraints mode the margin
		/// is the smaller outer gap of the selection, floored at zero. For example, a 960-wide
		/// slide with objects spanning 100 to 800 gives min(100, 160) = 100.
		/// </summary>
		private DistributeConstraints CalculateConstraints(IPageSetup pageSetup, Orientation orientation, DistributeMode mode, ImmutableArray<IBoundsRepresentation> input)
		{
			var start = 0.0;
			// start is always 0, so end is both the far coordinate and the slide length on that
			// axis.
			var end = orientation == Orientation.Horizontal ? pageSetup.SlideWidth : pageSetup.SlideHeight;
			var margin = 0.0;
			if (mode == DistributeMode.RespectConstraints)
			{
				// Min and Max throw on an empty input, so this relies on Execute rejecting an
				// empty selection before calling.
				var minPos = orientation == Orientation.Horizontal ? input.Min(i => i.Bounds.Left) : input.Min(i => i.Bounds.Top);
				var maxPos = orientation == Orientation.Horizontal ? input.Max(i => i.Bounds.Right) : input.Max(i => i.Bounds.Bottom);
				// If objects stick out past the slide edge the gap is negative, and the floor at 0
				// keeps the margin from widening the work area.
				margin = Math.Max(0, Math.Min(minPos - start, end - maxPos));
			}

			return new DistributeConstraints(start, end, margin);
		}

		public void Execute(DistributeCommand command, ICommandContext ctx)
		{
			var selection = _slideInterfaceModel.Selections;
			var orientation = command.Orientation;

			var slideObjects = selection.ToImmutableArray();
			var pageSetup = _documentWindow.Presentation.PageSetup;

			// Holding Ctrl when the command runs switches on keeping the outer margins; the key
			// state is read at execution, not when the button was built.
			var considerConstraints = ModifierKey.GetCurrent().Has(ModifierKey.Ctrl);

			// Returns early on an empty selection, which also protects CalculateConstraints from
			// Min/Max on an empty array.
			if (slideObjects.Length < 1)
			{
				return;
			}

			var input = slideObjects.ToBoundsRepresentation(_configuration);
			var mode = considerConstraints ? DistributeMode.RespectConstraints : DistributeMode.ByTargets;
			var constraints = CalculateConstraints(pageSetup, orientation, mode, input);

			// Positions are computed first and applied afterwards through one SetBoundsCommand run
			// on the context.
			var positions = new DistributeService().Distribute(input, orientation, constraints, mode);

			var commmand = new SetBoundsCommand(positions);
			ctx.Execute(commmand);
		}
	}

	/// <summary>
	/// Struct describing space between distribute shapes in one dimension.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay, nq}")]
	public struct DistributeConstraints
	{
		//Work area described by the start coordinate, margins and end coordinate.
		//This area is split equally between distributed shapes

		public DistributeConstraints(double start, double end, double margin)
		{
			Start = start;
			End = end;
			Margin = margin;
		}

		/// <summary>
		/// Shows the layout as start | margin | work area | margin | end, which matches WorkArea
		/// being End - Start - 2 * Margin.
		/// </summary>
		private string DebuggerDisplay => $"Constraints [{Start} | ({Margin}) | {WorkArea} | ({Margin}) | {End}]";

		/// <summary>
		/// center between end and start
		/// </summary>
		public double Center => Start + (End - Start) / 2;

		/// <summary>
		/// End coordinate
		/// </summary>
		public double End { get; }

		/// <summary>
		/// Margin space
		/// </summary>
		public double Margin { get; }

		/// <summary>
		/// Start coordinate
		/// </summary>
		public double Start { get; }

		/// <summary>
		/// Work area size = distance between start and end coordinate
		/// </summary>
		public double WorkArea => End - Start - 2 * Margin;
	}
}

/*
 * Moves the category axis title's label placement when it would sit on the same side as a value
 * axis. Only static-style plot definitions are changed; any other definition passes through. Only
 * the first label placement customization that targets the category axis title is considered. The
 * detector checks it against value axis positions, and a replacement placement is pushed for the
 * same target when a collision is found.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public class RepositionCategoryAxisTitleProcess : IProcess<IPlotDefinition, IPlotDefinition> {


	/// <summary>
	/// Type is Single only for exactly one axis setting; zero, two or more all count as Double.
	/// </summary>
	private class ValueAxisCollisionDetector {
		private enum ValueAxisType {
			Single,
			Double
		}
		private ImmutableArray<Dratanor.Elements.Primitives.Position> Positions { get; }
		private ValueAxisType Type { get; }
		public ValueAxisCollisionDetector(ImmutableArray<ValueAxisSettings> valueAxisSettings) {
			Type = valueAxisSettings.Length == 1
				? ValueAxisType.Single
				: ValueAxisType.Double;
			Positions = valueAxisSettings.Select(x => x.Position).ToImmutableArray();
		}

		/// <summary>
		/// Ignores Type. Example: two axes at Left and Right give true. A single axis has one
		/// position, so it can never satisfy this.
		/// </summary>
		public bool AllCollision
			=> (IsInPosition(Dratanor.Elements.Primitives.Position.Left) && IsInPosition(Dratanor.Elements.Primitives.Position.Right))
				|| (IsInPosition(Dratanor.Elements.Primitives.Position.Top) && IsInPosition(Dratanor.Elements.Primitives.Position.Bottom));

		/// <summary>
		/// Only a single axis on Right or Top collides with a far placement. Example: one axis at
		/// Top gives true, while two axes at Right and Top give false.
		/// </summary>
		public bool FarCollision
			=> Type == ValueAxisType.Single
				&& (IsInPosition(Dratanor.Elements.Primitives.Position.Right) || IsInPosition(Dratanor.Elements.Primitives.Position.Top));
		public bool NearCollision
			=> Type == ValueAxisType.Single
				&& (IsInPosition(Dratanor.Elements.Primitives.Position.Left) || IsInPosition(Dratanor.Elements.Primitives.Position.Bottom));

		private bool IsInPosition(Dratanor.Elements.Primitives.Position position)
			=> Positions.Contains(position);
	}

	/// <summary>
	/// Prunes the existing customizations for the title's target before pushing the new one, then
	/// rebuilds the style and the definition around the new label placement list.
	/// </summary>
	private IStaticStylePlotDefinition PushNewLabelPlacement(IStaticStylePlotDefinition staticStylePlotDefinition, StaticCustomization<ILabelPlacement> categoryAxisTitle, ILabelPlacement labelPlacement)
	=> staticStylePlotDefinition.Style.LabelPlacement.Prune(categoryAxisTitle.Target)
		.Push(new StaticCustomization<ILabelPlacement>(categoryAxisTitle.Target, labelPlacement))
		.Pipe(staticStylePlotDefinition.Style.WithLabelPlacement)
		.Pipe(staticStylePlotDefinition.WithStyle);

	private IStaticStylePlotDefinition Reposition(IStaticStylePlotDefinition staticStylePlotDefinition, StaticCustomization<ILabelPlacement> categoryAxisTitle) {
		var valueAxisCollisionDetector = new ValueAxisCollisionDetector(staticStylePlotDefinition.ValueAxisSettings);
		// Far and near collisions need a single axis and AllCollision needs two opposite axes, so
		// at most one case matches. Unmatched cases, such as axes at Left and Top or other
		// placement types, leave the definition unchanged.
		switch (categoryAxisTitle.Value) {
		case AxisTitleLabelPlacementFar far when valueAxisCollisionDetector.FarCollision:
			staticStylePlotDefinition = PushNewLabelPlacement(staticStylePlotDefinition, categoryAxisTitle, far.OppositePlacement());
			break;
		case AxisTitleLabelPlacementNear near when valueAxisCollisionDetector.NearCollision:
			staticStylePlotDefinition = PushNewLabelPlacement(staticStylePlotDefinition, categoryAxisTitle, near.OppositePlacement());
			break;
		case AxisTitleLabelPlacementFar _ when valueAxisCollisionDetector.AllCollision:
		case AxisTitleLabelPlacementNear _ when valueAxisCollisionDetector.AllCollision:
			// Opposite pairs of axes leave no free side, so the title is moved outside, centred.
			staticStylePlotDefinition = PushNewLabelPlacement(staticStylePlotDefinition, categoryAxisTitle, new AxisTitleLabelPlacementOutside(TitleOutsideLabelAlignment.Middle));
			break;
		}
		return staticStylePlotDefinition;
	}

	private IStaticStylePlotDefinition RepositionStaticStylePlotDefinition(IStaticStylePlotDefinition staticStylePlotDefinition) {
		// MaybeFirst yields no value when no customization targets the category axis title, and
		// the definition is then returned as is.
		if(staticStylePlotDefinition.Style.LabelPlacement.Customizations
		.Where(x => x.Target is CategoryAxisTitleCustomizationTarget)
		.MaybeFirst() is { HasValue:true } categoryAxisTitle) {
			staticStylePlotDefinition = Reposition(staticStylePlotDefinition, categoryAxisTitle.Value);
		}
		return staticStylePlotDefinition;
	}

	public IPlotDefinition Resolve(IPlotDefinition input)
		=> input is IStaticStylePlotDefinition staticStylePlotDefinition
		? RepositionStaticStylePlotDefinition(staticStylePlotDefinition)
		: input;
}

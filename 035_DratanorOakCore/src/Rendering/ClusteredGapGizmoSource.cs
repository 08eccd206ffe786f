/*
 * Works out, for clustered bar and column plots, where two handles for the spacing between bars
 * sit along the category axis. TryCreate rejects other plot kinds and a missing gap gizmo source,
 * then dispatches on the vector's orientation. Both helpers compute identical numbers from the
 * first category's bar count, the gap fraction from GetGap, and the initial and maximum category
 * sizes of the GapGizmoSource. The private constructor stores the results and derives the handles'
 * midpoint.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Rendering;

public sealed class ClusteredGapGizmoSource
{
	public static ClusteredGapGizmoSource? TryCreate
	(
		PlotArrangePackage plotPackage,
		IPlotVector vector,
		GapGizmoSource? gapGizmoSource
	)
	{
		// A null gapGizmoSource is excluded here, which is why the helpers can apply the
		// null-forgiving operator to it.
		if
		(
			(vector.PlotKind != Plotting.PlotKind.ClusteredBar && vector.PlotKind != Plotting.PlotKind.ClusteredColumn) ||
			gapGizmoSource == null
		)
		{
			return null;
		}

		// Vectors that are neither PlotVectorHorizontal nor PlotVectorVertical produce no gizmo.
		return vector switch
		{
			PlotVectorHorizontal horizontalVector => TryCreateHorizontal(plotPackage, horizontalVector, gapGizmoSource),
			PlotVectorVertical verticalVector => TryCreateVertical(plotPackage, verticalVector, gapGizmoSource),
			_ => null,
		};
	}

	private ClusteredGapGizmoSource
	(
		PlotDefinitionKey plotKey,

		double originalSize,
		double gizmo1Position,
		double gizmo2Position,

		double seriesBarSize,

		int barCount
	)
	{
		PlotKey = plotKey;

		OriginalSize = originalSize;
		Gizmo1Position = gizmo1Position;
		Gizmo2Position = gizmo2Position;
		SeriesBarSize = seriesBarSize;

		BarCount = barCount;

		GizmoMidPosition = (gizmo1Position + gizmo2Position) / 2;
	}

	public int BarCount { get; }

	public double Gizmo1Position { get; }

	public double Gizmo2Position { get; }

	public double GizmoMidPosition { get; }

	public double OriginalSize { get; }

	public PlotDefinitionKey PlotKey { get; }

	public double SeriesBarSize { get; }

	/// <summary>
	/// Automatic gives 0.1; Relative treats Length as a percentage, so 25 becomes 0.25; any other
	/// state throws ArgumentException.
	/// </summary>
	private static double GetGap(ModableLength gap) =>
		gap.State switch
		{
			ModableLengthState.Automatic => 0.1,
			ModableLengthState.Relative => gap.Length / 100.0,
			_ => throw new ArgumentException("Illegal argument state", nameof(gap)),
		};

	private static ClusteredGapGizmoSource? TryCreateHorizontal
	(
		PlotArrangePackage plotData,
		PlotVectorHorizontal vector,
		GapGizmoSource? gapGizmoSource
	)
	{
		var gap = GetGap(vector.ClusteredGap.GetValueOrDefault());
		// The bar count comes from the first category only; no categories gives 0. Requiring at
		// least 2 bars keeps the (count - 1) divisor from being zero.
		var count = vector.Categories.FirstOrDefault()?.DataPoints.Length ?? 0;
		if (count < 2)
		{
			return null;
		}

		// Example: InitialCategorySize 100, MaxCategorySize 120, 3 bars, gap 0.1 give a bar size
		// of 100 / 3.2 = 31.25 and a margin of 10. The inter-bar space is (100 - 93.75) / 2 =
		// 3.125, which always equals gap times bar size. The handles land at 41.25 and 44.375, and
		// their midpoint is 42.8125.
		var categorySize = gapGizmoSource!.InitialCategorySize / (count + (gap * (count - 1)));
		var categoryMargin = (gapGizmoSource.MaxCategorySize - gapGizmoSource.InitialCategorySize) / 2.0;
		var barSize = (gapGizmoSource.InitialCategorySize - (categorySize * count)) / (count - 1);

		// The inter-bar space is stored as OriginalSize and the per-bar size as SeriesBarSize. The
		// handles bracket the first space after the first bar, measured from the start of the
		// maximum category extent.
		return new ClusteredGapGizmoSource
		(
			plotData.Plot.PlotDefinitionKey,
			barSize,
			categoryMargin + categorySize,
			categoryMargin + categorySize + barSize,
			categorySize,
			count

		);
	}

	private static ClusteredGapGizmoSource? TryCreateVertical
	(
		PlotArrangePackage plotPackage,
		PlotVectorVertical vector,
		GapGizmoSource? gapGizmoSource
	)
	{
		var gap = GetGap(vector.ClusteredGap.GetValueOrDefault());
		var count = vector.Categories.FirstOrDefault()?.DataPoints.Length ?? 0;
		if (count < 2)
		{
			return null;
		}

		var categorySize = gapGizmoSource!.InitialCategorySize / (count + (gap * (count - 1)));
		var categoryMargin = (gapGizmoSource.MaxCategorySize - gapGizmoSource.InitialCategorySize) / 2.0;
		var barSize = (gapGizmoSource.InitialCategorySize - (categorySize * count)) / (count - 1);

		return new ClusteredGapGizmoSource
		(
			plotPackage.Plot.PlotDefinitionKey,
			barSize,
			categoryMargin + categorySize,
			categoryMargin + categorySize + barSize,
			categorySize,
			count
		);
	}
}

/*
 * Works out where the two gap-handle gizmos sit for a bar-style categorical plot. TryCreate checks
 * the category axis and the vector, picks the first category that has an axis cell, and reads the
 * bar size from that category's first data point. It then hands off to the horizontal or vertical
 * builder. Each builder turns the cell's start and end into safe guides and resolves the bar
 * extent from the size mode with GetWidth or GetHeight. It returns an immutable result, or null
 * when any input cannot be placed.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Rendering;

public sealed class GapGizmoSource
{
	#region Fields

	/// <summary>
	/// Fraction of the safe cell extent used when the bar size is Automatic; for example, 0.75 of a
	/// safe extent of 80 gives 60.
	/// </summary>
	private const double c_automaticRelative = 0.75d;

	/// <summary>
	/// Fixed bar height used for FitToContent; the cell guides are ignored in that case.
	/// </summary>
	private const double c_defaultHeight = 60d;

	private const double c_defaultWidth = 60d;

	#endregion Fields

	#region Constructors

	/// <summary>
	/// Returns null instead of throwing when placement is impossible. The axis checks run first,
	/// then the vector type check, then the bar style check. Only horizontal and vertical vectors
	/// get a result; any other vector type gives null.
	/// </summary>
	public static GapGizmoSource TryCreate(
		PlotArrangePackage plotData,
		IPlotVector vector,
		ICategoryAxis categoryAxis)
	{
		// A CategoryAxis whose categories all have null positions has nothing on screen to attach
		// a gizmo to.
		if (categoryAxis is CategoryAxis cate)
		{
			var pos = cate.AxisPositioningResult;
			if (!pos.CategoryPositions.Where(c => c.HasValue)
				.Any())
			{
				return null;
			}
		}

		if (categoryAxis is DateCategoryAxis date)
		{
			if (!date.CategoryValues.Any(x => x.HasValue))
			{
				return null;
			}
		}

		if (vector is not ICategoricalPlotVector categorical)
		{
			return null;
		}

		// Finds the first category whose Index maps to a non-null cell. An empty category list
		// gives the default tuple, so category and cell are both null and the method returns null
		// below.
		var (category, cell) = categorical.Categories
			.Select(x => (x, categoryAxis.GetCell(x.Index)))
			.FirstOrDefault(x => x.Item2 is not null);
		var dataPoint = category?.DataPoints.FirstOrDefault();
		// Only a BarPlotElementStyle carries the ModableLength Size used below; any other style,
		// or a category without data points, ends in null.
		var barStyle = (dataPoint?.Style as BarPlotElementStyle);
		if (category is null || barStyle is null || cell is null)
		{
			return null;
		}

		return vector switch
		{
			PlotVectorHorizontal => TryCreateHorizontal(category, cell, barStyle.Size, plotData.Plot.PlotDefinitionKey),
			PlotVectorVertical => TryCreateVertical(category, cell, barStyle.Size, plotData.Plot.PlotDefinitionKey),
			_ => null
		};
	}

	private GapGizmoSource(
		PlotDefinitionKey plotKey,
		double originalColumnWidth,
		double maxColumnWidth,
		double gizmo1Position,
		double gizmo2Position)
	{
		PlotKey = plotKey;

		InitialCategorySize = originalColumnWidth;
		MaxCategorySize = maxColumnWidth;
		Gizmo1Position = gizmo1Position;
		Gizmo2Position = gizmo2Position;
		// The midpoint is computed once here, so it always stays consistent with the two stored
		// positions.
		GizmoMidPosition = (gizmo1Position + gizmo2Position) / 2.0d;
	}

	#endregion Constructors

	#region Properties

	public double Gizmo1Position
	{
		get;
	}

	public double Gizmo2Position
	{
		get;
	}

	public double GizmoMidPosition
	{
		get;
	}

	public double InitialCategorySize
	{
		get;
	}

	public double MaxCategorySize
	{
		get;
	}

	public PlotDefinitionKey PlotKey
	{
		get;
	}

	#endregion Properties

	#region Methods

	/// <summary>
	/// Resolves the bar height from the size mode. Absolute is capped at HeightSafe, so 200 in a
	/// safe height of 80 gives 80. Relative is a percentage, so 50 gives 40. Any unknown state
	/// throws.
	/// </summary>
	private static double GetHeight(
		ModableLength size,
		VerticalCellGuides verticalGuides)
	{
		double height;
		switch (size.State)
		{
			case ModableLengthState.Automatic:
				height = c_automaticRelative * verticalGuides.HeightSafe;
				break;

			case ModableLengthState.Absolute:
				height = Math.Min(size.Length, verticalGuides.HeightSafe);
				break;

			case ModableLengthState.FitToSize:
				height = verticalGuides.HeightSafe;
				break;

			case ModableLengthState.FitToContent:
				height = c_defaultHeight;
				break;

			case ModableLengthState.Relative:
				height = size.Length / 100d * verticalGuides.HeightSafe;
				break;

			default:
				throw new InvalidOperationException("State must be set");
		}
		return height;
	}

	/// <summary>
	/// Same rules as GetHeight, applied to WidthSafe, with FitToContent falling back to
	/// c_defaultWidth.
	/// </summary>
	private static double GetWidth(
		ModableLength size,
		HorizontalCellGuides horizontalGuides)
	{
		double width;
		switch (size.State)
		{
			case ModableLengthState.Automatic:
				width = c_automaticRelative * horizontalGuides.WidthSafe;
				break;

			case ModableLengthState.Absolute:
				width = Math.Min(size.Length, horizontalGuides.WidthSafe);
				break;

			case ModableLengthState.FitToSize:
				width = horizontalGuides.WidthSafe;
				break;

			case ModableLengthState.FitToContent:
				width = c_defaultWidth;
				break;

			case ModableLengthState.Relative:
				width = size.Length / 100d * horizontalGuides.WidthSafe;
				break;

			default:
				throw new InvalidOperationException("State must be set");
		}
		return width;
	}

	private static GapGizmoSource TryCreateHorizontal(
		Category category,
		CategoryAxisCell cell,
		ModableLength size,
		PlotDefinitionKey plotDefinitionKey)
	{
		var leftCap = cell.Start;
		var rightCap = cell.End;
		// Margin shrinks the cell to its safe range; if the guides are not valid, no gizmo is
		// produced.
		var horizontalGuides = new HorizontalCellGuides(leftCap, rightCap, category.Margin);
		if (!horizontalGuides.IsValid)
		{
			return null;
		}

		var originalWidth = rightCap - leftCap;
		var width = GetWidth(size, horizontalGuides);

		// Example: with a cell from 0 to 100, LeftSafe 10, RightSafe 90, WidthSafe 80 and
		// Automatic size, width is 60 and this offset is (90-10-60)/2 = 10. maxWidth is then 40,
		// Gizmo1 is 70, Gizmo2 is 110 and the midpoint is 90.
		var leftGizmoPosition = (horizontalGuides.RightSafe - horizontalGuides.LeftSafe - width) / 2.0d;
		var maxWidth = originalWidth - width;

		return new GapGizmoSource(
			plotDefinitionKey,
			width,
			originalWidth,
			leftGizmoPosition + width,
			leftGizmoPosition + width + maxWidth);
	}

	private static GapGizmoSource TryCreateVertical(
		Category category,
		CategoryAxisCell cell,
		ModableLength size,
		PlotDefinitionKey plotDefinitionKey)
	{
		var topCap = cell.Start;
		var bottomCap = cell.End;
		// The raw cell length, before margins, becomes MaxCategorySize; it is taken here even
		// though the validity check comes after it.
		var originalHeight = bottomCap - topCap;
		var verticalGuides = new VerticalCellGuides(topCap, bottomCap, category.Margin);
		if (!verticalGuides.IsValid)
		{
			return null;
		}

		var height = GetHeight(size, verticalGuides);

		// Mirrors the horizontal offset: half the safe height left over after the bar, measured
		// from zero rather than from TopSafe.
		var topGizmoPosition = (verticalGuides.BottomSafe - verticalGuides.TopSafe - height) / 2.0d;
		var maxHeight = originalHeight - height;

		return new GapGizmoSource(
			plotDefinitionKey,
			height,
			originalHeight,
			topGizmoPosition + height,
			topGizmoPosition + height + maxHeight);
	}

	#endregion Methods
}

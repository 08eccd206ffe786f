/*
 * Lays out categorical plot vectors along a shared value axis and hands each vector its final
 * arrangement. Arrange groups the input vectors by primary index into immutable ArrangeVector
 * records, each with a value range, a resolution in length per value unit, the available space and
 * auxiliary spacing. It can optionally align their min or max values, then repeats a fixed
 * sequence of steps until the average resolution settles: spacing, resolution, optional resolution
 * coercion, min adjustment, then axis rebuild. Each grouped vector then arranges itself against
 * its group's final axis, and the results are returned in input order.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Axes;

namespace Dratanor.Oak.Core.PlotRendering
{
	[SuppressMessage("ReSharper", "UnusedParameter.Local")]
	public sealed class CategoricalPlotSpaceDefinition : IPlotSpaceDefinition
	{
		public CategoricalPlotSpaceDefinition(IValueAxisDefinition valueAxis, ICategoryAxisDefinition categoryAxis)
		{
			ValueAxis = valueAxis;
			CategoryAxis = categoryAxis;
		}

		public ICategoryAxisDefinition CategoryAxis { get; }

		public IValueAxisDefinition ValueAxis { get; }

		/// <summary>
		/// Lowers MinValue so the spacing reserved below an outside category axis becomes room on
		/// the value scale. Spacing in length units is divided by the resolution to get value
		/// units: spacing 20 at resolution 4 gives 5, and with axis.MinValue equal to MinValue at 0
		/// the new MinValue is -5.
		/// </summary>
		private static ArrangeVector AdjustValues(ArrangeVector arrangeVector)
		{
			var axis = arrangeVector.ValueAxis;

			var minValue = arrangeVector.MinValue;
			var auxiliarySpacing = arrangeVector.AuxiliarySpacing;

			var resolution = arrangeVector.Resolution;

			// Runs only when the resolution is finite and positive, so the division below is
			// defined.
			if (!double.IsInfinity(resolution) && resolution.GreaterThan(0d) && CategoryAxisAtMinimum(arrangeVector))
			{
				var start = auxiliarySpacing.Minimum / resolution;
				if (!start.IsLessThanOrCloseTo(0d))
				{
					start -= axis.MinValue - minValue;

					arrangeVector = arrangeVector.WithMinValue(minValue - start);
				}
			}

			return arrangeVector;
		}

		/// <summary>
		/// Updates the group's axis to its current resolution. A full rebuild also re-selects the
		/// axis break from the current range.
		/// </summary>
		private static ArrangeVector ApplyResolutionToAxis (ArrangeVector arrangeVector, IValueAxisDefinition valueAxisDefinition, bool recalculateAxis, IMatrixInfoProvider info)
		{
			IValueAxis valueAxis;
			if (recalculateAxis)
			{
				var axisBreakOption = GetAxisBreak (valueAxisDefinition, arrangeVector.Vectors, arrangeVector.Resolution, info);
				valueAxis = valueAxisDefinition.CreateValueAxis (arrangeVector.MinValue, arrangeVector.MaxValue, arrangeVector.Resolution, axisBreakOption);
			}
			else
			{
				valueAxis = arrangeVector.ValueAxis.WithResolution (arrangeVector.Resolution);
			}

			return arrangeVector.WithValueAxis (valueAxis);
		}

		/// <summary>
		/// Returns length units per value unit, or 0 when there is no length or no value range.
		/// Axis 0..100 with 400 available gives 4. A break over 40..60 with size 20 removes both
		/// its range and its size, giving 380 / 80 = 4.75.
		/// </summary>
		private static double CalculateAxisResolution(IValueAxis valueAxis, double availableLength)
		{
			if (availableLength.IsLessThanOrCloseTo(0d))
			{
				return 0d;
			}

			var plotLength = valueAxis.MaxValue - valueAxis.MinValue;

			if (valueAxis.AxisBreak.HasValue)
			{
				plotLength -= valueAxis.AxisBreak.Value.MaxValue - valueAxis.AxisBreak.Value.MinValue;
				availableLength -= valueAxis.AxisBreak.Value.Size;
			}

			if (plotLength.IsLessThanOrCloseTo(0d))
			{
				return 0d;
			}

			return availableLength / plotLength;
		}

		/// <summary>
		/// Returns the pixel position of the value axis origin for this vector's row or column,
		/// plus the far edge of the whole matrix. Only horizontal and vertical plot vectors are
		/// handled; any other type throws.
		/// </summary>
		private static (double, double) CalculateValueAxisOrigoPosition(ArrangeVector vector, ICategoricalPlotVector plotVector, IMatrixInfoProvider info)
		{
			var guides = PlotControlResources.CalculatePlotGuides(vector.AvailableSpace, vector.ValueAxis, vector.AuxiliarySpacing);

			switch (plotVector)
			{
				// Horizontal vectors grow upward from their row's bottom, so the origin offset and
				// bottom margin are subtracted from it.
				case PlotVectorHorizontal horizontalPlotVector:
					return (
						info.GetRowBottom(horizontalPlotVector.PrimaryIndex) - guides.Origin - horizontalPlotVector.CellMargin.Bottom,
						info.GetColumnRight(info.ColumnCount - 1)
					);
				case PlotVectorVertical verticalPlotVector:
					return (
						info.GetColumnLeft(verticalPlotVector.PrimaryIndex) + guides.Origin + verticalPlotVector.CellMargin.Left,
						info.GetRowBottom(info.RowCount - 1)
					);
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// True when any member of the group places its category axis outside; a null category axis
		/// counts as not outside.
		/// </summary>
		private static bool CategoryAxisAtMinimum(ArrangeVector arrangeVector)
		{
			return arrangeVector.Vectors.Any(x => CategoryAxisAtMinimum(x.Item2));
		}

		private static bool CategoryAxisAtMinimum(IArrangableVector vector)
		{
			var placement = vector.PlotVector.CategoryAxis.PipeNullable(x => x.Placement);
			return placement == AxisPlacement.Outside;
		}

		/// <summary>
		/// Memoized so the maximum and the rewrite enumerate the same items. This assumes a
		/// non-empty sequence, which Arrange ensures by returning early on no vectors.
		/// </summary>
		private static IEnumerable<ArrangeVector> CoerceMaxValue(IEnumerable<ArrangeVector> vectors)
		{
			vectors = vectors.Memoize();

			var maxValue = vectors.Max(x => x.MaxValue);
			return vectors.Select(x => x.WithMaxValue(maxValue));
		}

		private static IEnumerable<ArrangeVector> CoerceMinValue(IEnumerable<ArrangeVector> vectors)
		{
			vectors = vectors.Memoize();

			var minValue = vectors.Min(x => x.MinValue);
			return vectors.Select(x => x.WithMinValue(minValue));
		}

		/// <summary>
		/// Aligns every positive resolution to the smallest positive one; zero resolutions stay as
		/// they are. For [3, 0, 5] the result is [3, 0, 3]. If none is positive the fallback 0 is
		/// never applied.
		/// </summary>
		private static IEnumerable<ArrangeVector> CoerceResolution(IEnumerable<ArrangeVector> vectors)
		{
			vectors = vectors.Memoize();

			var resolutionMin = vectors.Select(x => x.Resolution).Where(x => !x.IsLessThanOrCloseTo(0d)).DefaultIfEmpty(0d).Min();
			return vectors.Select(x => x.Resolution.IsLessThanOrCloseTo(0d) ? x : x.WithResolution(resolutionMin));
		}

		/// <summary>
		/// Builds the starting state for one primary-index group. Its value range is the union of
		/// its members' ranges and its space is the smallest any member offers. The resolution
		/// starts at positive infinity, meaning not yet computed, and the spacing starts empty.
		/// </summary>
		private static ArrangeVector CreateArrangeVector(IEnumerable<(int, IArrangablePlotVectorControl)> vectors, IValueAxisDefinition valueAxisDefinition, IMatrixInfoProvider matrixInfo)
		{
			var vector = vectors.ToImmutableArray();

			var minMax = vector.Select(x => x.Item2.CalculateMinMax()).Memoize();
			var availableSpace = vector.Min(x => x.Item2.CalculateAvailableSpace(matrixInfo));

			var min = minMax.Min(x => x.Item1);
			var max = minMax.Max(x => x.Item2);

			var resolution = double.PositiveInfinity;

			var axisBreakOption = GetAxisBreak(valueAxisDefinition, vector, resolution, matrixInfo);
			var valueAxis = valueAxisDefinition.CreateValueAxis(min, max, resolution, axisBreakOption);

			return new ArrangeVector(vector, valueAxis, min, max, double.PositiveInfinity, availableSpace, AuxiliarySpacing.Empty);
		}

		/// <summary>
		/// Creates the category axis for this vector and bundles the group's final axis, range and
		/// spacing with the vector's origin. It then lets the vector arrange itself against that
		/// package.
		/// </summary>
		private static PlotVectorArrangeData GatherVectorResult(
			ValueAxisKey valueAxisKey,
			ICategoryAxisDefinition categoryAxisDefinition,
			IMatrixInfoProvider info,
			ArrangeVector arrangeVector,
			IArrangableVector vector)
		{
			var categoryAxis = categoryAxisDefinition.CreateAxis(vector.PlotVector, info);

			var (valueAxisOrigoPosition, extent) = CalculateValueAxisOrigoPosition(arrangeVector, vector.PlotVector, info);

			var arrangeProperties = new PlotVectorArrangePackage(
				valueAxisKey,
				arrangeVector.ValueAxis,
				categoryAxis,
				arrangeVector.AuxiliarySpacing,
				vector.PlotVector.CellMargin,
				arrangeVector.MinValue,
				arrangeVector.MaxValue,
				valueAxisOrigoPosition,
				extent
			);

			var arrangeMap = vector.Arrange(arrangeProperties);

			return arrangeProperties.ToData(arrangeMap);
		}

		/// <summary>
		/// While the resolution is infinite no spacing can be measured, so it is empty. Otherwise
		/// each side takes the largest amount any member needs.
		/// </summary>
		private static AuxiliarySpacing GetAuxiliarySpacing(ArrangeVector arrangeVector)
		{
			if (double.IsInfinity(arrangeVector.Resolution))
			{
				return AuxiliarySpacing.Empty;
			}

			var axis = arrangeVector.ValueAxis.WithResolution(arrangeVector.Resolution);

			var aggregateSpacing = arrangeVector.Vectors
				.Select(x => x.Item2.CalculateAuxiliarySpacing(axis))
				.Aggregate(AuxiliarySpacing.Empty, (a, x) => new AuxiliarySpacing(Math.Max(a.Minimum, x.Minimum), Math.Max(a.Maximum, x.Maximum)));

			return aggregateSpacing;
		}

		/// <summary>
		/// Returns null unless every member proposes a break and merging them leaves at least one.
		/// When several merged breaks remain, the one containing the value at the first configured
		/// AxisRatio within min..max is chosen. If none contains it, the result is null.
		/// </summary>
		private static AxisBreak? GetAxisBreak(
			IValueAxisDefinition valueAxisDefinition,
			ImmutableArray<(int, IArrangablePlotVectorControl)> vectors,
			double resolution,
			IMatrixInfoProvider info)
		{
			if (valueAxisDefinition.AxisBreaks.IsEmpty)
			{
				return null;
			}

			// The range is recomputed here from the members themselves, not taken from a possibly
			// coerced ArrangeVector.
			var minMax = vectors.Select(x => x.Item2.CalculateMinMax());
			var min = minMax.Min(x => x.Item1);
			var max = minMax.Max(x => x.Item2);

			var axisBreakOptions = vectors.Select(x => x.Item2.CalculateAxisBreak(resolution, info, min, max));
			if (axisBreakOptions.Any(x => !x.HasValue))
			{
				// there are missing useful axis breaks
				return null;
			}

			var axisBreaks = AxisBreakMerger.MergeAxisBreaks(axisBreakOptions.ExceptNulls()).Memoize();
			if (axisBreaks.IsEmpty())
			{
				// no actual axis breaks defined
				return null;
			}

			if (axisBreaks.Count() == 1)
			{
				// no point trying to select among one axis break, return it directly
				return axisBreakOptions.First();
			}

			// if we have more than one axis break for a given range, we will try to pick one using the configured AxisRatio

			// arbitrarily take the ratio for the first axis break
			var axisRatio = valueAxisDefinition.AxisBreaks.First().AxisRatio;
			var axisValue = RelativeValueResolver.ResolveValue(axisRatio, min, max);
			var axisBreaksWithinRange = axisBreaks.Where(x => x.MinValue <= axisValue && x.MaxValue >= axisValue);
			if (axisBreaksWithinRange.IsEmpty())
			{
				return null;
			}

			// there are multiple axis breaks and we're not sure which one to select, just return the first
			return axisBreaksWithinRange.First();
		}

		/// <summary>
		/// One pass of the refinement loop; the order matters because each step reads what the
		/// previous one set. The steps are lazy until Arrange memoizes the result.
		/// </summary>
		private static IEnumerable<ArrangeVector> IterateVectors(IEnumerable<ArrangeVector> vectors, IValueAxisDefinition valueAxisDefinition)
		{
			var coerceResolutionAcrossVectors = valueAxisDefinition.CoerceResolutionAcrossVectors;
			var allowOverflow = valueAxisDefinition.AllowOverflow;

			// re-calculate auxiliary spacing for both vectors
			vectors = vectors.Select(x => RecalculateAuxiliarySpacing(x, allowOverflow));

			// calculate the resolution for each vector, using the smallest available space
			vectors = vectors.Select(x => RecalculateVectorResolution(x));

			// ensure all vectors share the same resolution
			if (coerceResolutionAcrossVectors)
			{
				vectors = CoerceResolution(vectors);
			}

			// re-calculate min/max for both vectors
			vectors = vectors.Select(x => AdjustValues(x));

			return vectors;
		}

		/// <summary>
		/// With overflow allowed the maximum side reserves nothing. The minimum side keeps its
		/// spacing only when some category axis sits outside.
		/// </summary>
		private static ArrangeVector RecalculateAuxiliarySpacing(ArrangeVector arrangeVector, bool allowOverflow)
		{
			var auxiliarySpacing = GetAuxiliarySpacing(arrangeVector);

			if (allowOverflow)
			{
				auxiliarySpacing = new AuxiliarySpacing(CategoryAxisAtMinimum(arrangeVector)
					? auxiliarySpacing.Minimum
					: 0d, 0d);
			}

			return arrangeVector.WithSpacing(auxiliarySpacing);
		}

		/// <summary>
		/// Computes a new resolution from the space left after spacing. An increase moves only
		/// halfway from the previous value, damping oscillation; a decrease is applied fully. From
		/// infinity a new value of 4 is taken as is; later, from 4 toward 5, the result is 4.5.
		/// </summary>
		private static ArrangeVector RecalculateVectorResolution(ArrangeVector arrangeVector)
		{
			var originalResolution = arrangeVector.Resolution;

			var length = arrangeVector.AvailableSpace - arrangeVector.AuxiliarySpacing.Total;
			length = Math.Max(0, length);

			var resolution = CalculateAxisResolution(arrangeVector.ValueAxis, length);
			if (resolution > originalResolution)
			{
				resolution = (originalResolution + resolution) * 0.5;
			}

			return arrangeVector.WithResolution(resolution);
		}

		/// <summary>
		/// The original index is carried through grouping so results can be returned in input
		/// order.
		/// </summary>
		public IPlotControlArrangeData Arrange(ImmutableArray<IArrangablePlotVectorControl> vectors, IMatrixInfoProvider info)
		{
			if (vectors.Length == 0)
			{
				return new PlotControlArrangeData(ImmutableArray<PlotVectorArrangeData>.Empty);
			}

			var coerceMinValueAcrossVectors = ValueAxis.CoerceMinValueAcrossVectors;
			var coerceMaxValueAcrossVectors = ValueAxis.CoerceMaxValueAcrossVectors;

			// group by primary index
			var v = vectors
				.Select((vector, i) => (i, vector))
				.GroupBy(x => x.Item2.PlotVector.PrimaryIndex)
				.Select(x => CreateArrangeVector(x, ValueAxis, info));

			// Min and max coercion happen once, before the loop, so all groups start from a shared
			// range.
			if (coerceMinValueAcrossVectors)
			{
				v = CoerceMinValue(v);
			}

			if (coerceMaxValueAcrossVectors)
			{
				v = CoerceMaxValue(v);
			}

			var previousResolution = double.PositiveInfinity;

			// Stops after at most 50 passes. Axis breaks are re-selected only during the first
			// four, and later passes reuse the current axis with a new resolution.
			for (var iterIndex = 0; iterIndex < 50; iterIndex++)
			{
				var recalculateAxisBreaks = iterIndex < 4;

				v = IterateVectors(v, ValueAxis).Memoize();
				v = v.Select(x => ApplyResolutionToAxis(x, ValueAxis, recalculateAxisBreaks, info));

				// On the first pass the previous value is infinity, so the ratio is 0, or NaN if
				// the average is also infinite. Neither passes the 0.1% test, so at least two
				// passes run unless the previous average was close to 0.
				var averageResolution = v.Average(x => x.Resolution);
				var difference = (averageResolution / previousResolution);

				if (previousResolution.IsCloseTo(0d) || Math.Abs(1.0 - difference) < 0.001)
				{
					break;
				}

				previousResolution = averageResolution;
			}

			// Flattens the groups back into single vectors and sorts them by their original index.
			return v
				.SelectMany(av => av.Vectors.Select(v =>
					(
						v.Item1,
						GatherVectorResult(v.Item2.ValueAxisKey, CategoryAxis, info, av, v.Item2)
					)))
				.OrderBy(x => x.Item1)
				.Select(x => x.Item2)
				.Pipe(x => new PlotControlArrangeData(x.ToImmutableArray()));
		}

		/// <summary>
		/// Immutable working state for one primary-index group. The With methods each return a copy
		/// with one field replaced, re-running the constructor checks.
		/// </summary>
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Local")]
		private sealed class ArrangeVector
		{
			/// <summary>
			/// Rejects non-finite ranges, negative resolutions, and space that is neither finite
			/// nor positive infinity. Positive infinity is allowed for resolution and space to mark
			/// "not yet computed" and "unbounded".
			/// </summary>
			public ArrangeVector(ImmutableArray<(int, IArrangablePlotVectorControl)> vectors, IValueAxis valueAxis, double minValue, double maxValue, double resolution, double availableSpace, AuxiliarySpacing auxiliarySpacing)
			{
				Vectors = vectors;
				ValueAxis = valueAxis;
				MinValue = minValue.ValidateArgument(nameof(minValue), Validation.DoubleValidation.Finite);
				MaxValue = maxValue.ValidateArgument(nameof(maxValue), Validation.DoubleValidation.Finite);
				Resolution = resolution.ValidateArgument(nameof(resolution),
					Validation.DoubleValidation.GreaterThanOrEqualsZero | Validation.DoubleValidation.PositiveInfinity);
				AvailableSpace = availableSpace.ValidateArgument(nameof(availableSpace), Validation.DoubleValidation.Finite | Validation.DoubleValidation.PositiveInfinity);
				AuxiliarySpacing = auxiliarySpacing;
			}

			public AuxiliarySpacing AuxiliarySpacing { get; }

			public double AvailableSpace { get; }

			public double MaxValue { get; }

			public double MinValue { get; }

			public double Resolution { get; }

			public IValueAxis ValueAxis { get; }

			public ImmutableArray<(int, IArrangablePlotVectorControl)> Vectors { get; }

			public ArrangeVector WithMaxValue(double maxValue)
			{
				return new ArrangeVector(Vectors, ValueAxis, MinValue, maxValue, Resolution, AvailableSpace, AuxiliarySpacing);
			}

			public ArrangeVector WithMinValue(double minValue)
			{
				return new ArrangeVector(Vectors, ValueAxis, minValue, MaxValue, Resolution, AvailableSpace, AuxiliarySpacing);
			}

			public ArrangeVector WithResolution(double resolution)
			{
				return new ArrangeVector(Vectors, ValueAxis, MinValue, MaxValue, resolution, AvailableSpace, AuxiliarySpacing);
			}

			public ArrangeVector WithSpacing(AuxiliarySpacing auxiliarySpacing)
			{
				return new ArrangeVector(Vectors, ValueAxis, MinValue, MaxValue, Resolution, AvailableSpace, auxiliarySpacing);
			}

			public ArrangeVector WithValueAxis(IValueAxis valueAxis)
			{
				return new ArrangeVector(Vectors, valueAxis, MinValue, MaxValue, Resolution, AvailableSpace, AuxiliarySpacing);
			}
		}
	}
}

/*
 * Lays out categorical plots along a shared value axis. Controls are grouped by their primary row
 * or column index, and each group becomes an immutable ArrangeVector holding a value range, a
 * pixel-per-value resolution, an available length and auxiliary spacing. ArrangeVectors optionally
 * aligns the ranges across groups, then runs damped passes of spacing, resolution and minimum
 * adjustment until the average resolution settles. Each control then gets a horizontal or vertical
 * plot space built from its group, and controls are arranged in order, each receiving the arrange
 * map returned by the one before.
 */
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.Plotting;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class CategoricalSpaceModule
{
    /// <summary>
    /// Lazy iterator: nothing is computed until enumerated, and the arrange map passes from one
    /// control to the next, so results must be consumed in sequence. The index paired with each
    /// control is its position after nulls are removed.
    /// </summary>
    public static IEnumerable<PlotVectorArrangePackage> ArrangePlotVectorControls(
        PlotArrangePackage plotPackage,
        IEnumerable<ICategoricalArrangablePlotVectorControl> plotVectorControls,
        IMatrixInfoProvider info,
        ICategoryAxisDefinition categoryAxisDefinition,
        IValueAxisDefinition valueAxisDefinition,
        IPlotArrangeMap previousMap)
    {
        IEnumerable<ArrangeVector> arrangeVectors = plotVectorControls.ExceptNulls()
            .Select((vector, i) => (i, vector))
            .GroupBy(x => x.vector.CategoricalPlotVector.PrimaryIndex)
            .Select(x => CreateArrangeVector(x, valueAxisDefinition, info));
        // With no controls (or only nulls), no grouping or axis work happens and the sequence is
        // empty.
        if (!arrangeVectors.Any()) yield break;

        arrangeVectors = ArrangeVectors(valueAxisDefinition, arrangeVectors, info)
            .Memoize();

        // Starts from the caller's map and replaces it with each control's result, so later
        // controls see what earlier ones placed.
        IPlotArrangeMap arrangeMap = previousMap;
        foreach (var arrangeVector in arrangeVectors)
        {
            foreach (var (index, vector) in arrangeVector.Vectors)
            {
                var package = CreateVectorArrangePackage(arrangeVector, info, categoryAxisDefinition, vector, arrangeMap);

                var result = vector.Arrange(plotPackage, package);
                arrangeMap = result.ArrangeMap;

                yield return result;
            }
        }
    }

    /// <summary>
    /// Gives null when the definition declares no breaks, when any control yields no break for this
    /// resolution, or when nothing survives merging. Otherwise min and max span every control's
    /// data range.
    /// </summary>
    public static AxisBreak? GetAxisBreak(
        IValueAxisDefinition valueAxisDefinition,
        ImmutableArray<(int, ICategoricalArrangablePlotVectorControl)> vectors,
        double resolution,
        IMatrixInfoProvider info)
    {
        if (valueAxisDefinition.AxisBreaks.IsEmpty) return null;

        var minMaxes = vectors.Select(x => x.Item2.CalculateMinMax());
        double min = minMaxes.Min(x => x.Item1);
        double max = minMaxes.Max(x => x.Item2);

        var axisBreaks = vectors.Select(x => x.Item2.CalculateAxisBreak(resolution, info, min, max));

        if (axisBreaks.Any(x => !x.HasValue)) return null;

        var mergedBreaks = AxisBreakMerger.MergeAxisBreaks(axisBreaks.ExceptNulls()).Memoize();

        if (mergedBreaks.IsEmpty()) return null;

        // With exactly one merged break, the first control's own unmerged break is returned.
        if (mergedBreaks.Skip(1).IsEmpty()) return axisBreaks.First();

        // With several merged breaks, only the first definition's AxisRatio is used. It is
        // resolved to a value within min..max, and the first merged break containing that value
        // wins.
        var axisRatio = valueAxisDefinition.AxisBreaks.First().AxisRatio;
        double ratioValue = RelativeValueResolver.ResolveValue(axisRatio, min, max);

        var contained = mergedBreaks.Where(x => x.MinValue <= ratioValue && x.MaxValue >= ratioValue);

        if (contained.IsEmpty()) return null;

        return contained.First();
    }

    /// <summary>
    /// When a category axis sits outside, the value minimum is lowered so the minimum-side
    /// auxiliary spacing fits below the data. Example: spacing.Minimum 20 px at resolution 2 px per
    /// unit is 10 units. With axis MinValue equal to the segment minimum 0, MinValue becomes -10.
    /// </summary>
    private static ArrangeVector AdjustValues(ArrangeVector arrangeVector)
    {
        var axis = arrangeVector.ValueAxis;
        double SegmentMin = arrangeVector.MinValue;

        var spacing = arrangeVector.AuxiliarySpacing;

        double resolution = arrangeVector.Resolution;
        // An infinite or non-positive resolution can't convert pixels to values, so the vector is
        // returned unchanged.
        if (!double.IsInfinity(resolution) &&
            resolution.GreaterThan(0) &&
            CategoryAxisAtMinimum(arrangeVector))
        {
            double cumulativeMinimumSpacing = spacing.Minimum / resolution;
            if (!cumulativeMinimumSpacing.IsLessThanOrCloseTo(0))
            {
                cumulativeMinimumSpacing -= axis.MinValue - SegmentMin;
                arrangeVector = arrangeVector.WithMinValue(SegmentMin - cumulativeMinimumSpacing);
            }
        }
        return arrangeVector;
    }

    /// <summary>
    /// Rebuilding the axis also recomputes the axis break for the current range and resolution. The
    /// cheaper path keeps the existing axis range and break and only swaps in the resolution.
    /// </summary>
    private static ArrangeVector ApplyResolutionToAxis(
        ArrangeVector arrangeVector,
        IValueAxisDefinition valueAxisDefinition,
        bool recalculateAxis,
        IMatrixInfoProvider info)
    {
        IValueAxis valueAxis;
        if (recalculateAxis)
        {
            var axisBreak = GetAxisBreak(valueAxisDefinition, arrangeVector.Vectors, arrangeVector.Resolution, info);
            valueAxis = valueAxisDefinition.CreateValueAxis(arrangeVector.MinValue, arrangeVector.MaxValue, arrangeVector.Resolution, axisBreak);
        }
        else
        {
            valueAxis = arrangeVector.ValueAxis.WithResolution(arrangeVector.Resolution);
        }

        return arrangeVector.WithValueAxis(valueAxis);
    }

    private static IEnumerable<ArrangeVector> ArrangeVectors(
        IValueAxisDefinition valueAxis,
        IEnumerable<ArrangeVector> arrangeVectors,
        IMatrixInfoProvider info)
    {
        bool coerceMinValue = valueAxis.CoerceMinValueAcrossVectors;
        bool coerceMaxValue = valueAxis.CoerceMaxValueAcrossVectors;

        // Coercion happens once, before the loop, so every group starts from the shared extreme
        // range.
        if (coerceMinValue)
            arrangeVectors = CoerceMinValue(arrangeVectors);

        if (coerceMaxValue)
            arrangeVectors = CoerceMaxValue(arrangeVectors);

        // At most 50 passes. The first four (i < 4) rebuild the axis, and later passes only update
        // its resolution, so the range stops shifting while resolution settles.
        int iterations = 50;
        double prevResolution = double.PositiveInfinity;

        for (int i = 0; i < iterations; i++)
        {
            bool recalculateAxis = i < 4;

            arrangeVectors = IterateVectors(arrangeVectors, valueAxis).Memoize();
            arrangeVectors = arrangeVectors.Select(x => ApplyResolutionToAxis(x, valueAxis, recalculateAxis, info));
            // Convergence is judged on the average across groups, not on each group. On the first
            // pass prevResolution is infinite, the ratio is 0, and the test fails, so at least two
            // passes run.
            double currentResolution = arrangeVectors.Average(x => x.Resolution);

            // A previous average near zero also ends the loop, since the ratio test would divide
            // by it.
            if (prevResolution.IsCloseTo(0) ||
                Math.Abs(1 - (currentResolution / prevResolution)) < 0.001)
            {
                break;
            }
            else
            {
                prevResolution = currentResolution;
            }
        }
        return arrangeVectors;
    }

    /// <summary>
    /// Pixels per value unit. An axis break removes its value span from the range and its pixel
    /// Size from the length. Example: range 0..100, break 40..60 of size 10, length 200 → 190 / 80
    /// = 2.375. A non-positive length or range gives 0.
    /// </summary>
    private static double CalculateAxisResolution(IValueAxis valueAxis, double availableLength)
    {
        if (availableLength.IsLessThanOrCloseTo(0))
            return 0;

        double _range = valueAxis.MaxValue - valueAxis.MinValue;
        if (valueAxis.AxisBreak.HasValue)
        {
            _range -= (valueAxis.AxisBreak.Value.MaxValue - valueAxis.AxisBreak.Value.MinValue);
            availableLength -= valueAxis.AxisBreak.Value.Size;
        }

        if (_range.IsLessThanOrCloseTo(0))
            return 0;

        double _resolution = availableLength / _range;

        return _resolution;
    }

    /// <summary>
    /// Offset of the plotted span within the available space. Ranges starting at 0 get none, ranges
    /// ending at 0 push all leftover space to the start, and others are centred. Example: space
    /// 300, size 250 → 25.
    /// </summary>
    private static double CalculatePadding(ArrangeVector arrangeVector)
    {
        var axis = arrangeVector.ValueAxis;
        double availableSpace = arrangeVector.AvailableSpace;

        double minClippedPosition = axis.CalculateUnclippedPosition(axis.MinValue);
        double maxClippedPosition = axis.CalculateUnclippedPosition(axis.MaxValue);
        double size = maxClippedPosition - minClippedPosition + arrangeVector.AuxiliarySpacing.Total;

        double padding;
        if (axis.MinValue.IsCloseTo(0))
        {
            padding = 0;
        }
        else if (axis.MaxValue.IsCloseTo(0))
        {
            padding = availableSpace - size;
        }
        else
        {
            padding = (availableSpace - size) / 2;
        }

        return padding;
    }

    /// <summary>
    /// Only horizontal and vertical plot vectors are handled; any other type throws
    /// NotSupportedException.
    /// </summary>
    private static ICategoricalPlotSpace CalculateSpace(
        ArrangeVector vector,
        ICategoricalPlotVector plotVector,
        IMatrixInfoProvider info,
        ICategoryAxis categoryAxis)
        => plotVector switch
        {
            PlotVectorHorizontal pvz => CreateHorizontalCategoricalPlotSpace(vector, pvz, info, categoryAxis),
            PlotVectorVertical pva => CreateVerticalCategoricalPlotSpace(vector, pva, info, categoryAxis),
            _ => throw new NotSupportedException()
        };

    /// <summary>
    /// True if any control in the group has its category axis placed Outside. A control with no
    /// category axis counts as false.
    /// </summary>
    private static bool CategoryAxisAtMinimum(ArrangeVector arrangeVector) 
        => arrangeVector.Vectors.Any(x => CategoryAxisAtMinimum(x.Item2));

    private static bool CategoryAxisAtMinimum(ICategoricalArrangablePlotVectorControl vector) 
        => vector.CategoricalPlotVector.CategoryAxis?.Placement == AxisPlacement.Outside;

    /// <summary>
    /// Memoize keeps the input from being enumerated twice, once for the maximum and once for the
    /// projection, so every group gets the same maximum.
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
    /// Every group with a positive resolution adopts the smallest positive one, and groups at or
    /// below zero keep theirs. Example: 2.5, 0, 4 → 2.5, 0, 2.5.
    /// </summary>
    private static IEnumerable<ArrangeVector> CoerceResolution(IEnumerable<ArrangeVector> vectors)
    {
        vectors = vectors.Memoize();

        var resolutionMin = vectors.Select(x => x.Resolution).Where(x => !x.IsLessThanOrCloseTo(0)).DefaultIfEmpty(0).Min();
        return vectors.Select(x => x.Resolution.IsLessThanOrCloseTo(0) ? x : x.WithResolution(resolutionMin));
    }

    private static ArrangeVector CreateArrangeVector(
        IEnumerable<(int, ICategoricalArrangablePlotVectorControl)> vectors,
        IValueAxisDefinition valueAxisDefinition,
        IMatrixInfoProvider info)
    {
        // AvailableSpace is the smallest space any control in the group reports, so the group fits
        // its tightest member.
        var vectorArray = vectors.ToImmutableArray();
        var minMaxes = vectorArray.Select(x => x.Item2.CalculateMinMax()).Memoize();
        double min = vectorArray.Min(x => x.Item2.CalculateAvailableSpace(info)),
            minSegment = minMaxes.Min(x => x.Item1),
            maxSegment = minMaxes.Max(x => x.Item2);
        // Starting at infinite resolution lets the first RecalculateVectorResolution take its
        // computed value undamped. It also makes GetAuxiliarySpacing return empty spacing here.
        double resolution = double.PositiveInfinity;
        var axisBreak = GetAxisBreak(valueAxisDefinition, vectorArray, resolution, info);
        var valueAxis = valueAxisDefinition.CreateValueAxis(minSegment, maxSegment, resolution, axisBreak);
        var arrangeVector = new ArrangeVector(vectorArray, valueAxis, minSegment, maxSegment, double.PositiveInfinity, min, AuxiliarySpacing.Empty);

        return arrangeVector.WithSpacing(GetAuxiliarySpacing(arrangeVector));
    }

    private static HorizontalCategoricalPlotSpace CreateHorizontalCategoricalPlotSpace(
        ArrangeVector vector,
        PlotVectorHorizontal plotVector,
        IMatrixInfoProvider info,
        ICategoryAxis categoryAxis)
    {
        var spacing = vector.AuxiliarySpacing;

        // Horizontal vectors span every matrix column, while rows run from the group's primary
        // index across its cross-dimension span. Cell margins and spacing inset them: Maximum at
        // the top, Minimum at the bottom.
        double left = info.GetColumnLeft(0);
        double right = Math.Max(info.GetColumnRight(info.ColumnCount - 1), left);
        double top = info.GetRowTop(plotVector.PrimaryIndex) + plotVector.CellMargin.Top + spacing.Maximum;
        // Math.Max clamps bottom to top so the rectangle never gets a negative height.
        double bottom = Math.Max(info.GetRowBottom(plotVector.PrimaryIndex + plotVector.CalculateCrossDimensionSpan() - 1) - plotVector.CellMargin.Bottom - spacing.Minimum, top);

        var space = new Rectangle(left, top, right - left, bottom - top);
        double padding = CalculatePadding(vector);

        #region Calculate origin
        double originX;
        // For a value category axis, originX is shifted so the axis minimum lands at the left
        // edge. Otherwise it is the position of category 0, or 0 when that has none.
        if (categoryAxis is ValueCategoryAxis valueCategoryAxis)
            originX = left - valueCategoryAxis.CalculateUnclippedPosition(valueCategoryAxis.MinValue);
        else
            originX = categoryAxis.GetUnclippedPosition(0)?.Position ?? 0;

        double originY_unclipped = vector.ValueAxis.CalculateUnclippedPosition(vector.ValueAxis.MinValue);

        // originY is measured from the bottom edge, adjusted by the value minimum's unclipped
        // position, and moved up by the padding.
        var origin = new Point(originX, bottom + originY_unclipped - padding);
        #endregion Calculate origin

        return new(
            space,
            origin,
            vector.ValueAxis,
            categoryAxis,
            spacing,
            new(1, -1)
            );
    }
    private static PlotVectorArrangePackage CreateVectorArrangePackage(
        ArrangeVector arrangeVector,
        IMatrixInfoProvider info,
        ICategoryAxisDefinition categoryAxisDefinition,
        ICategoricalArrangablePlotVectorControl plotVectorControl,
        IPlotArrangeMap arrangeMap)
    {
        var plotVector = plotVectorControl.CategoricalPlotVector;
        // The category axis is created per control, so controls in the same group can get
        // different category axes while sharing the group's value axis.
        var categoryAxis = categoryAxisDefinition.CreateAxis(plotVector, info);
        return new(CalculateSpace(arrangeVector, plotVector, info, categoryAxis), plotVector, arrangeMap);
    }

    private static VerticalCategoricalPlotSpace CreateVerticalCategoricalPlotSpace(
        ArrangeVector vector,
        PlotVectorVertical plotVector,
        IMatrixInfoProvider info,
        ICategoryAxis categoryAxis)
    {
        var spacing = vector.AuxiliarySpacing;

        // Vertical vectors use the group's columns across its span, inset by margins with spacing
        // Minimum on the left and Maximum on the right. Rows span the whole matrix.
        double left = info.GetColumnLeft(plotVector.PrimaryIndex) + plotVector.CellMargin.Left + spacing.Minimum;
        double originY_unclipped = vector.ValueAxis.CalculateUnclippedPosition(vector.ValueAxis.MinValue);
        double right = Math.Max(info.GetColumnRight(plotVector.PrimaryIndex + plotVector.CalculateCrossDimensionSpan() - 1) - plotVector.CellMargin.Right - spacing.Maximum, left);
        double top = info.GetRowTop(0);
        double originY;
        if (categoryAxis is ValueCategoryAxis valueCategoryAxis)
            originY = top - valueCategoryAxis.CalculateUnclippedPosition(valueCategoryAxis.MinValue);
        else
            originY = top;

        double bottom = Math.Max(info.GetRowBottom(info.RowCount - 1), top);
        var space = new Rectangle(left, top, right - left, bottom - top);
        double padding = CalculatePadding(vector);

        return new(
            space,
            new Point(left - originY_unclipped + padding, originY),
            vector.ValueAxis,
            categoryAxis,
            spacing,
            new(1, 1)
            );
    }

    /// <summary>
    /// Each side of the spacing is the largest that any control requests at the current resolution.
    /// The sum is capped at 90% of the available space and scaled proportionally. Example: space
    /// 100, requests 60 and 40 → 54 and 36.
    /// </summary>
    private static AuxiliarySpacing GetAuxiliarySpacing(ArrangeVector arrangeVector)
    {
        if (double.IsInfinity(arrangeVector.Resolution))
            return AuxiliarySpacing.Empty;

        var axis = arrangeVector.ValueAxis.WithResolution(arrangeVector.Resolution);

        var spacing = arrangeVector.Vectors.Select(x => x.Item2.CalculateAuxiliarySpacing(axis))
            .Aggregate(AuxiliarySpacing.Empty, (a, x) =>
                new AuxiliarySpacing(
                    Math.Max(a.Minimum, x.Minimum),
                    Math.Max(a.Maximum, x.Maximum)
                    )
            );

        double maxSpacing = arrangeVector.AvailableSpace * 0.9;
        // The near-zero check guards the division by total below.
        if (spacing.Minimum + spacing.Maximum > maxSpacing &&
            !(spacing.Maximum + spacing.Minimum).IsCloseTo(0))
        {
            double total = spacing.Minimum + spacing.Maximum;
            double pMin = spacing.Minimum / total * maxSpacing;
            double pMax = spacing.Maximum / total * maxSpacing;

            double maxMin = Math.Min(spacing.Minimum, pMin);
            double maxMax = Math.Min(spacing.Maximum, pMax);
            spacing = new AuxiliarySpacing(maxMin, maxMax);
        }

        return spacing;
    }

    /// <summary>
    /// One refinement pass. Spacing must come before resolution, because resolution subtracts it.
    /// AdjustValues must come last, because it converts spacing into value units with the resulting
    /// resolution. The result is lazy; the caller memoizes it.
    /// </summary>
    private static IEnumerable<ArrangeVector> IterateVectors(IEnumerable<ArrangeVector> vectors, IValueAxisDefinition valueAxisDefinition)
    {
        bool resolutionCoerced = valueAxisDefinition.CoerceResolutionAcrossVectors;
        bool allowOverflow = valueAxisDefinition.AllowOverflow;

        vectors = vectors.Select(x => RecalculateAuxiliarySpacing(x, allowOverflow));
        vectors = vectors.Select(x => RecalculateVectorResolution(x));

        if (resolutionCoerced)
            vectors = CoerceResolution(vectors);

        vectors = vectors.Select(x => AdjustValues(x));

        return vectors;
    }

    /// <summary>
    /// When overflow is allowed, the maximum-side spacing is dropped. The minimum side is kept only
    /// for groups whose category axis sits outside.
    /// </summary>
    private static ArrangeVector RecalculateAuxiliarySpacing(ArrangeVector arrangeVector, bool allowOverflow)
    {
        var spacing = GetAuxiliarySpacing(arrangeVector);
        if (allowOverflow) spacing = new(CategoryAxisAtMinimum(arrangeVector) ? spacing.Minimum : 0, 0);
        return arrangeVector.WithSpacing(spacing);
    }

    /// <summary>
    /// Available length excludes auxiliary spacing and is floored at 0.
    /// </summary>
    private static ArrangeVector RecalculateVectorResolution(ArrangeVector arrangeVector)
    {
        var prevResolution = arrangeVector.Resolution;

        double availableLength = arrangeVector.AvailableSpace - arrangeVector.AuxiliarySpacing.Total;
        availableLength = Math.Max(0, availableLength);

        double newResolution = CalculateAxisResolution(arrangeVector.ValueAxis, availableLength);

        // Increases are damped by averaging with the previous value, while decreases take effect
        // at once. Example: previous 2, new 3 → 2.5.
        if (newResolution > prevResolution) newResolution = (prevResolution + newResolution) * 0.5;

        return arrangeVector.WithResolution(newResolution);
    }
}

/// <summary>
/// Immutable snapshot of one group's layout. The With methods return changed copies, so every
/// refinement step builds a new instance rather than mutating shared state.
/// </summary>
internal sealed class ArrangeVector
{
    public ArrangeVector(
        ImmutableArray<(int, ICategoricalArrangablePlotVectorControl)> vectors,
        IValueAxis valueAxis,
        double minValue,
        double maxValue,
        double resolution,
        double availableSpace,
        AuxiliarySpacing auxiliarySpacing
        )
    {
        Vectors = vectors;
        ValueAxis = valueAxis;
        // Min and max must be real. Resolution may be positive or positive infinity. Available
        // space may be real or positive infinity. Each is checked through ValidateArgument.
        MinValue = minValue.ValidateArgument(nameof(minValue),
            Validation.DoubleValidation.Real);
        MaxValue = maxValue.ValidateArgument(nameof(maxValue),
            Validation.DoubleValidation.Real);
        Resolution = resolution.ValidateArgument(nameof(resolution),
            Validation.DoubleValidation.Positive | Validation.DoubleValidation.PositiveInfinity);
        AvailableSpace = availableSpace.ValidateArgument(nameof(availableSpace),
            Validation.DoubleValidation.Real | Validation.DoubleValidation.PositiveInfinity);
        AuxiliarySpacing = auxiliarySpacing;
    }

    public AuxiliarySpacing AuxiliarySpacing { get; }
    public double AvailableSpace { get; }
    public double MaxValue { get; }
    public double MinValue { get; }
    public double Resolution { get; }
    public IValueAxis ValueAxis { get; }
    /// <summary>
    /// Pairs of a control's position in the null-filtered input and the control, all sharing one
    /// primary index.
    /// </summary>
    public ImmutableArray<(int, ICategoricalArrangablePlotVectorControl)> Vectors { get; }

    public ArrangeVector WithMaxValue(double maxValue) 
        => new(Vectors, ValueAxis, MinValue, maxValue, Resolution, AvailableSpace, AuxiliarySpacing);

    public ArrangeVector WithMinValue(double minValue)
        => new(Vectors, ValueAxis, minValue, MaxValue, Resolution, AvailableSpace, AuxiliarySpacing);

    public ArrangeVector WithResolution(double resolution)
       => new(Vectors, ValueAxis, MinValue, MaxValue, resolution, AvailableSpace, AuxiliarySpacing);

    public ArrangeVector WithSpacing(AuxiliarySpacing auxiliarySpacing)
        => new(Vectors, ValueAxis, MinValue, MaxValue, Resolution, AvailableSpace, auxiliarySpacing);

    public ArrangeVector WithValueAxis(IValueAxis valueAxis)
        => new(Vectors, valueAxis, MinValue, MaxValue, Resolution, AvailableSpace, AuxiliarySpacing);
}

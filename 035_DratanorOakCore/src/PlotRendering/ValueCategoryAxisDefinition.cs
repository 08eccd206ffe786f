/*
 * Turns user axis settings into a concrete ValueCategoryAxis for one plot vector. Minimum and
 * maximum are taken either from manual settings or from the non-NaN category values. The
 * resolution in pixels per value unit is derived from the span of the matrix's columns or rows. It
 * also finds which category indices fall inside the manually set limits, trimming from both ends.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ValueCategoryAxisDefinition : IAdjustableRangeCategoryAxisDefinition
{
    /// <summary>
    /// The ordering check runs only when both limits are manual, since automatic limits are not
    /// known until CreateAxis.
    /// </summary>
    public ValueCategoryAxisDefinition(ImmutableArray<double> categoryValues,
        ModableValue<double, AxisValueMode> minValue,
        ModableValue<double, AxisValueMode> maxValue,
        ModableValue<double> majorValue,
        ChartLabelNumberTemplate labelTemplate)
    {
        if (maxValue.Mode == AxisValueMode.Manual && minValue.Mode == AxisValueMode.Manual)
        {
            if (minValue.Value > maxValue.Value)
            {
                throw new ArgumentOutOfRangeException(nameof(maxValue), "max value must be greater than or equal to min value");
            }
        }

        CategoryValues = categoryValues;
        MinValue = minValue;
        MaxValue = maxValue;
        MajorValue = majorValue;
        LabelTemplate = labelTemplate;
    }

    public ImmutableArray<double> CategoryValues { get; }
    public ChartLabelNumberTemplate LabelTemplate { get; }
    public ModableValue<double> MajorValue { get; }
    public ModableValue<double, AxisValueMode> MaxValue { get; }
    public ModableValue<double, AxisValueMode> MinValue { get; }

    public ICategoryAxis CreateAxis(ICategoricalPlotVector plotVector, IMatrixInfoProvider info)
    {
        var spaceOffset = 0.0d;
        if (info is UniformMatrixInfoProvider uniform)
        {
            // With a uniform matrix, the offset is the matrix origin's X for a rightward chart and
            // its Y otherwise.
            spaceOffset = plotVector.ChartDirection == Vector.Right ? uniform.Point.X : uniform.Point.Y;
        }

        // NaN values are skipped; with no usable values, DefaultIfEmpty makes both automatic
        // limits 0.
        var minValue = MinValue.Mode == AxisValueMode.Manual ? MinValue.Value : CategoryValues.Where(x => !double.IsNaN(x)).DefaultIfEmpty(0).Min();
        var maxValue = MaxValue.Mode == AxisValueMode.Manual ? MaxValue.Value : CategoryValues.Where(x => !double.IsNaN(x)).DefaultIfEmpty(0).Max();
        // When the limits coincide, a zero resolution and zero major tick are used, which also
        // avoids dividing by the zero span below.
        if (minValue.IsCloseTo(maxValue))
        {
            return new ValueCategoryAxis(CategoryValues,
                minValue, maxValue, 0.0d, 0.0d, LabelTemplate, spaceOffset);
        }

        double width;

        switch (plotVector)
        {
            case PlotVectorHorizontal:
                var left = info.GetColumnLeft(0);
                var right = info.GetColumnRight(info.ColumnCount - 1);
                // Example: columns from 0 to 400 with limits 0 and 8 give 400 / 8 = 50 pixels per
                // value unit.
                width = (right - left) / (maxValue - minValue);
                break;

            case PlotVectorVertical:
                var top = info.GetRowTop(0);
                var bottom = info.GetRowBottom(info.RowCount - 1);
                width = (bottom - top) / (maxValue - minValue);
                break;

            default:
                throw new NotSupportedException();
        }

        // A manual major tick is used as is; otherwise the span is computed from the resolution
        // and limits.
        var majorTick = MajorValue.Mode == SettingMode.Manual ? MajorValue.Value : ValueAxisResources.CalculateAutomaticMajorTickSpan(width, minValue, maxValue);
        return new ValueCategoryAxis(CategoryValues, minValue, maxValue, majorTick, width, LabelTemplate, spaceOffset);
    }

    /// <summary>
    /// Only the ends are trimmed: values [1, 5, 9, 3] with manual min 4 and max 6 give (1, 3),
    /// although index 2 holds 9. In automatic mode no value is skipped, and NaN is never skipped
    /// because comparisons with NaN are false. An empty array gives (null, null).
    /// </summary>
    public (int? min, int? max) GetMinAndMaxCategoryIndexInRange()
    {
        if (CategoryValues.Any() == false)
        {
            return (null, null);
        }

        int? firstIndex = null, lastIndex = null;

        for (var i = 0; i < CategoryValues.Length; i++)
        {
            var value = CategoryValues[i];
            if (MinValue.Mode == AxisValueMode.Manual && value < MinValue.Value)
            {
                continue;
            }

            firstIndex = i;
            break;
        }

        for (var i = CategoryValues.Length - 1; i >= 0; i--)
        {
            var value = CategoryValues[i];
            if (MaxValue.Mode == AxisValueMode.Manual && value > MaxValue.Value)
            {
                continue;
            }

            lastIndex = i;
            break;
        }

        return (firstIndex, lastIndex);
    }
}

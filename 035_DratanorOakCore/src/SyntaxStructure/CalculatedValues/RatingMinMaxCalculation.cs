/*
 * Turns one numeric data value at a node into a 0-to-1 fraction of a rating range. Calculate reads
 * the node's data and gets the range from ResolveMinMax, where an automatic minimum becomes 0 and
 * an automatic maximum becomes the icon count. It then passes the range to CalculateFraction,
 * which clamps the value and normalises it. The two static helpers need no instance, so other code
 * can use the same range and fraction rules.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure.CalculatedValues;

public sealed class RatingMinMaxCalculation : ISyntaxLocalCalculation<double> {
    public RatingMinMaxCalculation(ModableValue<double> min, ModableValue<double> max, int iconCount) {
        // The icon count is the automatic maximum, so it must be at least 1.
        if( iconCount <= 0 ) throw new ArgumentOutOfRangeException(nameof(iconCount), iconCount, "Must be greater than zero");

        Min       = min;
        Max       = max;
        IconCount = iconCount;
    }

    public int IconCount { get; }
    public ModableValue<double> Max { get; }
    public ModableValue<double> Min { get; }
    public double Value { get; }

public static (double Min, double Max) ResolveMinMax(ModableValue<double> min, ModableValue<double> max, int iconCount) {
        // Example: automatic min and max with iconCount 5 give (0, 5); a manual max of 10 gives
        // (0, 10) whatever the icon count.
        double minValue = min.Mode == SettingMode.Automatic ? 0 : min.Value;
        double maxValue = max.Mode == SettingMode.Automatic ? iconCount: max.Value;

        return (minValue, maxValue);
    }

    private (double Min, double Max) CalculateMinMax() {
        return ResolveMinMax(Min, Max, IconCount);
    }

    public static double CalculateFraction(double value, double min, double max)
    {
        // An empty or inverted range (max at or below min, within the extension's tolerance)
        // returns 1 instead of dividing by zero or going negative.
        if( max.IsLessThanOrCloseTo(min) ) return 1;

        // Clamping keeps the result within 0..1: for range 0..5, a value of 7 gives 1 and -2 gives
        // 0.
        if( value > max ) value = max;
        if( value < min ) value = min;

        // Example: value 3 in range 0..5 gives (3 - 0) / (5 - 0) = 0.6.
        return (value - min ) / (max - min);
    }

    public double Calculate(ISyntaxNodePath          path,
                            ISyntaxAmbientContext    ambientContext,
                            ISyntaxCalculationResultCollection       calculations,
                            ISyntaxPropertyResolver  propertyResolver) {
        var data = DataPointer.GetData(path, ambientContext);
        // The result is 0 when the node has no data or its data is not a single inline number run.
        if( data is null || !data.IsSingleInline(out Dratanor.Data.Infrastructure.NumberRun? numberRun) ) return 0;

        var     minMax = CalculateMinMax();
        double  value = numberRun.Number.Value;

        return CalculateFraction(value, minMax.Min, minMax.Max);
    }
}

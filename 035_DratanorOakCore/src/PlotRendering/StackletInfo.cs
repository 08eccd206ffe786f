/*
 * Builds and queries per-category waterfall stacks of chart segments (stacklets), each paired with
 * a value/coordinate point, bounds and a visibility flag. A WaterfallValueStackBuilder sorts
 * pushed stacklets by sign into a positive and a negative partial builder that both start at the
 * same base. ToImmutable then freezes them into a WaterfallValueStack, whose Net is derived from
 * both end marks. Stacks are gathered through WaterfallValueStackCollectionBuilder into a
 * collection that finds stacklets by category and series key, and each stack can emit bar points
 * for its visible stacklets. ValueXCoordinate and ValueYCoordinate supply the componentwise
 * arithmetic on data value and coordinate.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The partial stacks take the last stacklet's ValueCoordinate as their end mark, so this value is
/// the running end point reached after this stacklet.
/// </summary>
public sealed record StackletInfo<T>(WaterfallStackletResult Stacklet, T ValueCoordinate, Rectangle Bounds, bool IsVisible)
    where T:IValueCoordinate<T>;

public class WaterfallValueStackCollection<T>(ImmutableArray<WaterfallValueStack<T>> stacks)
    where T:IValueCoordinate<T>
{
    public ImmutableArray<WaterfallValueStack<T>> Stacks { get; } = stacks;

    /// <summary>
    /// Scans stacks in push order, skipping other categories, and returns the first matching series
    /// found. If two stacks share a category key, the earlier one wins. Throws ArgumentException
    /// when nothing matches, which includes an empty collection.
    /// </summary>
    public StackletInfo<T> GetStacklet(Tables.StructureDimensionKey categoryKey, Modification.SeriesKey seriesKey)
    {
        foreach (var stack in Stacks)
        {
            if (stack.CategoryKey != categoryKey)
                continue;

            if (stack.TryGetStacklet(seriesKey, out var stacklet))
                return stacklet;
        }

        throw new ArgumentException($"Could not fint the stacklet with keys: [Category: {categoryKey}], [Series: {seriesKey}]");
    }
}

public class WaterfallValueStackCollectionBuilder<T>
    where T:IValueCoordinate<T>
{
    /// <summary>
    /// Keeps stacks in push order, which is the order GetStacklet searches them.
    /// </summary>
    private readonly ImmutableArray<WaterfallValueStack<T>>.Builder _builder = ImmutableArray.CreateBuilder<WaterfallValueStack<T>>();
    
    public void Push(WaterfallValueStack<T> stack)
    {
        _builder.Add(stack);
    }
    
    public WaterfallValueStackCollection<T> ToImmutable()
    {
        return new WaterfallValueStackCollection<T>(_builder.ToImmutable());
    }
}

public class WaterfallValueStack<T>
    where T : IValueCoordinate<T>
{
    /// <summary>
    /// The positive stack comes before the negative one in this parameter list; the builder's
    /// ToImmutable passes them in that order.
    /// </summary>
    public WaterfallValueStack(Tables.StructureDimensionKey sourceKey, int sourceIndex, T @base, WaterfallPartialValueStack<T> positiveStack, WaterfallPartialValueStack<T> negativeStack)
    {
        CategoryIndex = sourceIndex;
        CategoryKey = sourceKey;
        Base = @base;
        PositiveStack = positiveStack;
        NegativeStack = negativeStack;
        Net = CalculateNet(positiveStack.EndMark, negativeStack.EndMark, @base);
    }
    
    public T Base { get; }
    public int CategoryIndex { get; }
    public Tables.StructureDimensionKey CategoryKey { get; }
    public WaterfallPartialValueStack<T> NegativeStack { get; }
    public T Net { get; }
    public WaterfallPartialValueStack<T> PositiveStack { get; }

    /// <summary>
    /// Both partial stacks start at the same base, so adding their end marks counts the base twice;
    /// subtracting it once leaves base plus both extents. Example: base (0, 100), positive end (30,
    /// 70), negative end (-10, 110) gives a DataValue of 20 and a Coordinate of 80. With both
    /// stacks empty, Net equals Base.
    /// </summary>
    private static T CalculateNet(T positiveMark, T negativeMark, T @base)
    {
        return positiveMark.Add(negativeMark).Subtract(@base);
    }
    
    /// <summary>
    /// Walks positive stacklets first, then negative ones, each in stored order. Stacklets with no
    /// data value, a non-bar style or IsVisible false are skipped. The given container is filled in
    /// place and returned.
    /// </summary>
    public WaterfallValuePointContainer CalculatePointsForRunStack(WaterfallValuePointContainer container)
    {
        foreach (var positiveStacklet in PositiveStack.Stacklets)
        {
            var chartDataPoint = positiveStacklet.Stacklet.DataPoint;
            if (!chartDataPoint.DataPoint.HasValue)
                continue;
            if (chartDataPoint.Style is not BarPlotElementStyle plotElementStyle)
                continue;

            var seriesKey = positiveStacklet.Stacklet.StackletData.SeriesKey;

            if (positiveStacklet.IsVisible)
            {
                var newPoint = new BarPoint(
                    positiveStacklet.Bounds,
                    plotElementStyle,
                    chartDataPoint.Label,
                    chartDataPoint.CategoryIndex,
                    chartDataPoint.SeriesIndex,
                    CategoryKey,
                    seriesKey,
                    chartDataPoint.DataPoint.Value,
                    chartDataPoint.SeriesSyntaxNodePath
                );

                // Keyed by this stack's CategoryKey rather than by anything read from the data
                // point.
                container.Add(CategoryKey, seriesKey, newPoint);
            }
            
        }
        
        foreach (var negativeStacklet in NegativeStack.Stacklets)
        {
            var chartDataPoint = negativeStacklet.Stacklet.DataPoint;
            if (!chartDataPoint.DataPoint.HasValue)
                continue;
            if (chartDataPoint.Style is not BarPlotElementStyle plotElementStyle)
                continue;

            var seriesKey = negativeStacklet.Stacklet.StackletData.SeriesKey;
            
            if (negativeStacklet.IsVisible)
            {
                var newPoint = new BarPoint(
                    negativeStacklet.Bounds,
                    plotElementStyle,
                    chartDataPoint.Label,
                    chartDataPoint.CategoryIndex,
                    chartDataPoint.SeriesIndex,
                    CategoryKey,
                    seriesKey,
                    chartDataPoint.DataPoint.Value,
                    chartDataPoint.SeriesSyntaxNodePath
                );

                container.Add(CategoryKey, seriesKey, newPoint);
            }
        }
        
        return container;
    }

    /// <summary>
    /// Yields negative stacklets in reverse push order, then positive ones in push order. With
    /// negatives [n1, n2] and positives [p1, p2] the sequence is n2, n1, p1, p2.
    /// </summary>
    public IEnumerable<StackletInfo<T>> EnumerateFromMostNegative()
    {
        for (var i = NegativeStack.Stacklets.Length - 1; i >= 0; i--)
            yield return NegativeStack.Stacklets[i];

        for (var i = 0; i < PositiveStack.Stacklets.Length; i++)
            yield return PositiveStack.Stacklets[i];
    }
    
    /// <summary>
    /// Returns the last-pushed negative stacklet, else the first positive one, else null. This
    /// matches the first item of EnumerateFromMostNegative.
    /// </summary>
    public StackletInfo<T>? GetBottomMostStacklet()
    {
        if (NegativeStack.Stacklets.Length > 0)
            return NegativeStack.Stacklets[NegativeStack.Stacklets.Length - 1];

        if (PositiveStack.Stacklets.Length > 0)
            return PositiveStack.Stacklets[0];

        return null;
    }

    /// <summary>
    /// Compares the first stacklet of each side by SeriesIndex and returns the lower one. Ties go
    /// to the negative side because the test is strict. Example: a positive first stacklet with
    /// index 2 and a negative one with index 1 gives the negative.
    /// </summary>
    public StackletInfo<T>? GetFirstStacklet()
    {
        var firstPositive = PositiveStack.Stacklets.Length > 0 ? PositiveStack.Stacklets[0] : null;
        var firstNegative = NegativeStack.Stacklets.Length > 0 ? NegativeStack.Stacklets[0] : null;

        if (firstPositive == null && firstNegative == null)
            return null;

        if (firstPositive == null)
            return firstNegative;

        if (firstNegative == null)
            return firstPositive;

        return firstPositive.Stacklet.StackletData.SeriesIndex < firstNegative.Stacklet.StackletData.SeriesIndex
            ? firstPositive
            : firstNegative;
    }
    
    /// <summary>
    /// Positive stacklets are searched before negative ones, so a series key present on both sides
    /// resolves to the positive stacklet.
    /// </summary>
    public bool TryGetStacklet(Modification.SeriesKey seriesKey, [NotNullWhen(true)] out StackletInfo<T>? stacklet)
    {
        foreach (var positiveStacklet in PositiveStack.Stacklets)
        {
            if (positiveStacklet.Stacklet.StackletData.SeriesKey == seriesKey)
            {
                stacklet = positiveStacklet;
                return true;
            }
        }
        
        foreach (var negativeStacklet in NegativeStack.Stacklets)
        {
            if (negativeStacklet.Stacklet.StackletData.SeriesKey == seriesKey)
            {
                stacklet = negativeStacklet;
                return true;
            }
        }

        stacklet = null;

        return false;
    }
}

/// <summary>
/// Every operation applies to both components and uses `with` to return a new record, leaving the
/// operands unchanged; the operators only delegate to these methods.
/// </summary>
public sealed record ValueYCoordinate(double DataValue, double Coordinate) : IValueCoordinate<ValueYCoordinate>
{
    public ValueYCoordinate Add(ValueYCoordinate other)
    {
        return this with
        {
            Coordinate = Coordinate + other.Coordinate,
            DataValue = DataValue + other.DataValue
        };
    }

    public static ValueYCoordinate operator +(ValueYCoordinate a, ValueYCoordinate b)
        => a.Add(b);

    public static ValueYCoordinate operator -(ValueYCoordinate a, ValueYCoordinate b)
        => a.Subtract(b);

    /// <summary>
    /// Scales both components together: (5, 40) * 2 gives (10, 80).
    /// </summary>
    public static ValueYCoordinate operator *(ValueYCoordinate a, double scalar)
        => a.Multiply(scalar);

    public ValueYCoordinate Multiply(double scalar)
    {
        return this with
        {
            Coordinate = Coordinate * scalar,
            DataValue = DataValue * scalar
        };
    }

    public ValueYCoordinate Subtract(ValueYCoordinate other)
    {
        return this with
        {
            Coordinate = Coordinate - other.Coordinate,
            DataValue = DataValue - other.DataValue
        };
    }
}

/// <summary>
/// Same componentwise arithmetic as ValueYCoordinate, as a distinct type, so one generic stack
/// works with only one of the two.
/// </summary>
public sealed record ValueXCoordinate(double DataValue, double Coordinate) : IValueCoordinate<ValueXCoordinate>
{
    public static ValueXCoordinate operator +(ValueXCoordinate a, ValueXCoordinate b)
        => a.Add(b);

    public static ValueXCoordinate operator -(ValueXCoordinate a, ValueXCoordinate b)
        => a.Subtract(b);

    public static ValueXCoordinate operator *(ValueXCoordinate a, double scalar)
        => a.Multiply(scalar);

    public ValueXCoordinate Add(ValueXCoordinate other)
    {
        return this with
        {
            Coordinate = Coordinate + other.Coordinate,
            DataValue = DataValue + other.DataValue
        };
    }

    public ValueXCoordinate Multiply(double scalar)
    {
        return this with
        {
            Coordinate = Coordinate * scalar,
            DataValue = DataValue * scalar
        };
    }

    public ValueXCoordinate Subtract(ValueXCoordinate other)
    {
        return this with
        {
            Coordinate = Coordinate - other.Coordinate,
            DataValue = DataValue - other.DataValue
        };
    }
}

public sealed class WaterfallPartialValueStack<T>
    where T : IValueCoordinate<T>
{
    public WaterfallPartialValueStack(T @base, ImmutableArray<StackletInfo<T>> stacklets)
    {
        Base = @base;
        Stacklets = stacklets;
        EndMark = CalculateEndMark(@base, stacklets);
    }

    public T Base { get; }
    public T EndMark { get; }
    public ImmutableArray<StackletInfo<T>> Stacklets { get; }

    /// <summary>
    /// The end mark is the last stacklet's ValueCoordinate, or the base when there are no
    /// stacklets.
    /// </summary>
    private static T CalculateEndMark(T @base, ImmutableArray<StackletInfo<T>> stacklets)
    {
        return stacklets.Length > 0 ? stacklets[^1].ValueCoordinate : @base;
    }
}

public sealed class WaterfallPartialValueStackBuilder<T>
    where T : IValueCoordinate<T>
{
    private readonly ImmutableArray<StackletInfo<T>>.Builder _stacklets
        = ImmutableArray.CreateBuilder<StackletInfo<T>>();

    public WaterfallPartialValueStackBuilder(T @base)
    {
        Base = @base;
    }

    public T Base { get; }

    public T EndMark
    {
        // Same rule as CalculateEndMark, so the mark read while building equals the EndMark of the
        // frozen stack.
        get { return _stacklets.Count > 0 ? _stacklets[^1].ValueCoordinate : Base; }
    }

    public void Push(StackletInfo<T> stacklet)
    {
        _stacklets.Add(stacklet);
    }

    public WaterfallPartialValueStack<T> ToImmutable()
    {
        // ImmutableArray.Builder.ToImmutable copies the items, so later pushes do not change the
        // returned stack.
        var stacklets = _stacklets.ToImmutable();
        return new WaterfallPartialValueStack<T>(Base, stacklets);
    }
}

public class WaterfallValueStackBuilder<T>
    where T : IValueCoordinate<T>
{
    private readonly WaterfallPartialValueStackBuilder<T> _negativeBuilder;
    private readonly WaterfallPartialValueStackBuilder<T> _positiveBuilder;

    public WaterfallValueStackBuilder(Tables.StructureDimensionKey categoryKey, int categoryIndex, T @base)
    {
        CategoryKey = categoryKey;
        CategoryIndex = categoryIndex;
        Base = @base;

        // Both sides start at the shared base; CalculateNet depends on this to subtract the base
        // only once.
        _positiveBuilder = new WaterfallPartialValueStackBuilder<T>(@base);
        _negativeBuilder = new WaterfallPartialValueStackBuilder<T>(@base);
    }

    public T Base { get; }
    public int CategoryIndex { get; }
    public Tables.StructureDimensionKey CategoryKey { get; }
    /// <summary>
    /// Before any push on a side, its mark equals Base.
    /// </summary>
    public T NegativeMark => _negativeBuilder.EndMark;
    public T PositiveMark => _positiveBuilder.EndMark;

    public void Push(StackletInfo<T> info)
    {
        // A null Value counts as 0, and zero goes to the positive side; only strictly negative
        // values are pushed onto the negative stack.
        if ((info.Stacklet.StackletData.Value ?? 0d) < 0)
        {
            _negativeBuilder.Push(info);
        }
        else
        {
            _positiveBuilder.Push(info);
        }
    }

    public WaterfallValueStack<T> ToImmutable()
    {
        var immutableNegative = _negativeBuilder.ToImmutable();
        var immutablePositive = _positiveBuilder.ToImmutable();
        // Passes positive before negative to match the WaterfallValueStack constructor's parameter
        // order.
        return new WaterfallValueStack<T>(CategoryKey, CategoryIndex, Base, immutablePositive, immutableNegative);
    }
}

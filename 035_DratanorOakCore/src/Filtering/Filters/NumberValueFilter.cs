/*
 * Filters syntax by numbers in one of two modes picked by Context. DataType selects every single
 * NumberRun and ignores the other settings, while Value compares each number using Operator and
 * Comparand under the ValueSource constraint. The constructor builds the selector once, and the
 * With methods return new filters so each change gets its own selector. Name and Icon are derived
 * from the same settings, and the Serializer stores all five values, defaulting Context to Value
 * for data that lacks it.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class NumberValueFilter : IFilter, IValueMappedFilter, ISyntaxFilter
{
    private NumberValueFilter(FilterCore filterCore, NumberValueFilterOperator @operator, double comparand, ValueSource valueSource, NumberFilterContext context)
    {
        FilterCore = filterCore;
        Operator = @operator;
        Comparand = comparand;
        ValueSource = valueSource;
        Context = context;

        _selector = CreateSelector(context, @operator, comparand, valueSource);
    }

    /// <summary>
    /// Default uses DataType mode, so its Equals operator and zero comparand have no effect on what
    /// it selects.
    /// </summary>
    public static NumberValueFilter Default { get; } = new NumberValueFilter(FilterCore.Default, NumberValueFilterOperator.Equals, 0, ValueSource.Empty, NumberFilterContext.DataType);

    /// <summary>
    /// DefaultNegative and DefaultPositive use exactly the settings that GetName and GetIcon
    /// recognise as the negative and positive searches.
    /// </summary>
    public static NumberValueFilter DefaultNegative { get; } = new NumberValueFilter(FilterCore.Default, NumberValueFilterOperator.LessThan, 0, ValueSource.Empty, NumberFilterContext.Value);

    public static NumberValueFilter DefaultPositive { get; } = new NumberValueFilter(FilterCore.Default, NumberValueFilterOperator.GreaterThan, 0, ValueSource.Empty, NumberFilterContext.Value);

    /// <summary>
    /// DefaultValue starts Value mode at Equals 0; no special case covers that combination, so
    /// GetName gives "Match numbers".
    /// </summary>
    public static NumberValueFilter DefaultValue { get; } = new NumberValueFilter(FilterCore.Default, NumberValueFilterOperator.Equals, 0, ValueSource.Empty, NumberFilterContext.Value);

    public double Comparand { get; }

    public NumberFilterContext Context { get; }

    public FilterCore FilterCore { get; }

    private ISyntaxNodeSelector _selector { get; set; }

    public AbstractIcons Icon => GetIcon();

    public FilterKind Kind => FilterKind.Data;

    public string Name => GetName();

    public NumberValueFilterOperator Operator { get; }

    public ValueSource ValueSource { get; }

    public ISyntaxNodeSelector GetSelector()
    {
        return _selector ??= CreateSelector(Context, Operator, Comparand, ValueSource);
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not NumberValueFilter numberValueFilter)
        {
            return false;
        }

        // All five values are compared even in DataType mode, where only Context affects
        // selection, so two DataType filters with different comparands are not data-equal.
        // Comparand is compared with ==, so a NaN comparand never matches a copy except by
        // reference.
        return FilterCore.IsDataEqual(numberValueFilter.FilterCore)
               && Operator == numberValueFilter.Operator
               && Comparand == numberValueFilter.Comparand
               && ValueSource.IsDataEqual(numberValueFilter.ValueSource)
               && Context == numberValueFilter.Context;
    }

    public NumberValueFilter WithComparand(double comparand)
    {
        return new NumberValueFilter(FilterCore, Operator, comparand, ValueSource, Context);
    }

    public NumberValueFilter WithContext(NumberFilterContext context)
    {
        return new NumberValueFilter(FilterCore, Operator, Comparand, ValueSource, context);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new NumberValueFilter(filterCore, Operator, Comparand, ValueSource, Context);
    }

    public NumberValueFilter WithOperator(NumberValueFilterOperator @operator)
    {
        return new NumberValueFilter(FilterCore, @operator, Comparand, ValueSource, Context);
    }

    public IFilter WithValueSource(ValueSource valueSource)
    {
        return new NumberValueFilter(FilterCore, Operator, Comparand, valueSource, Context);
    }

    private AbstractIcons GetIcon()
    {
        if (Context == NumberFilterContext.DataType)
        {
            return AbstractIcons.NumberClass;
        }

        // Comparand == 0 is an exact test: 0.0 and -0.0 qualify, but 0.0001 does not, and then the
        // filter falls back to the number icon.
        if (Context == NumberFilterContext.Value && Operator == NumberValueFilterOperator.GreaterThan && Comparand == 0)
        {
            return AbstractIcons.PositiveSearch;
        }

        if (Context == NumberFilterContext.Value && Operator == NumberValueFilterOperator.LessThan && Comparand == 0)
        {
            return AbstractIcons.NegativeSearch;
        }

        return AbstractIcons.NumberClass;
    }

    private string GetName()
    {
        // The checks run in this order, so DataType wins whatever the operator. For example, Value
        // with GreaterThan and 5 fails both special cases and becomes "Match numbers".
        if (Context == NumberFilterContext.DataType)
        {
            return "Numbers";
        }

        if (Context == NumberFilterContext.Value && Operator == NumberValueFilterOperator.GreaterThan && Comparand == 0)
        {
            return "Positive numbers";
        }

        if (Context == NumberFilterContext.Value && Operator == NumberValueFilterOperator.LessThan && Comparand == 0)
        {
            return "Negative numbers";
        }

        return "Match numbers";
    }

    private static ISyntaxNodeSelector CreateSelector(NumberFilterContext context, NumberValueFilterOperator @operator, double comparand, ValueSource valueSource)
    {
        if (context == NumberFilterContext.Value)
        {
            return new NumberValueSelector(@operator, comparand, valueSource.ToConstraint());
        }

        // Any Context other than Value, DataType included, selects by run type alone.
        return new SingleRunSelector<NumberRun>();
    }

    public sealed class Serializer : CompositeSerializer<NumberValueFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<NumberValueFilterOperator>(1, nameof(Operator));
            RegisterMember<double>(2, nameof(Comparand));
            RegisterMember<ValueSource>(3, nameof(ValueSource));
            RegisterMember<NumberFilterContext>(4, nameof(Context));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Data without key 4 loads with Context Value rather than the DataType that Default
            // uses, so its Operator and Comparand take effect.
            message.SetMigrationDefaultValue(4, NumberFilterContext.Value);
        }
    }
}

/*
 * Marked obsolete in favour of NumberValueFilter, this filter matches values below zero. Its
 * selector is a NumberValueSelector fixed to LessThan 0 and restricted by the ValueSource
 * constraint. Only FilterCore and ValueSource vary, and the Serializer stores both.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

[Obsolete("Kept for backwards compatibility. Replaced by NumberValueFilter")]
public class NegativeValueFilter : IFilter, ISyntaxFilter, IValueMappedFilter
{
    private NegativeValueFilter(FilterCore filterCore, ValueSource valueSource)
    {
        FilterCore = filterCore;
        ValueSource = valueSource;

        // The operator and comparand are fixed here, so this selects what
        // NumberValueFilter.DefaultNegative selects when given the same ValueSource.
        _selector = new NumberValueSelector(NumberValueFilterOperator.LessThan, 0, ValueSource.ToConstraint());
    }

    public static NegativeValueFilter Default { get; } = new NegativeValueFilter(FilterCore.Default, ValueSource.Empty);

    public FilterCore FilterCore { get; }

    private NumberValueSelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.NegativeSearch;

    public FilterKind Kind => FilterKind.Data;

    public string Name => "Negative numbers";

    public ValueSource ValueSource { get; }

    public ISyntaxNodeSelector GetSelector()
    {
        return _selector ??= new NumberValueSelector(NumberValueFilterOperator.LessThan, 0, ValueSource.ToConstraint());
    }

    public bool IsDataEqual(IFilter other)
    {
        // The && chain binds tighter than ||, so a reference match returns true; otherwise the
        // other filter must be a NegativeValueFilter with an equal core and value source.
        return ReferenceEquals(this, other) || other is NegativeValueFilter valueFilter &&
               FilterCore.IsDataEqual(valueFilter.FilterCore) &&
               ValueSource.IsDataEqual(valueFilter.ValueSource);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new NegativeValueFilter(filterCore, ValueSource);
    }

    /// <summary>
    /// This builds a new instance, so the selector is rebuilt from the new value source's
    /// constraint.
    /// </summary>
    public IFilter WithValueSource(ValueSource valueSource)
    {
        return new NegativeValueFilter(FilterCore, valueSource);
    }

    public sealed class Serializer : CompositeSerializer<NegativeValueFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<ValueSource>(1, nameof(ValueSource));
        }
    }
}

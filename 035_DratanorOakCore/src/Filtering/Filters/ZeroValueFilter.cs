/*
 * Matches nodes whose numeric value equals zero by handing NumberValueSelector the Equals
 * operator, the constant 0 and a constraint derived from ValueSource. Only ValueSource varies the
 * selector, so WithValueSource builds a new filter and selector, while WithFilterCore keeps the
 * same matching. Equality compares core settings and value source.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

/// <summary>
/// A filter that checks whether a node's value equals zero.
/// </summary>
public class ZeroValueFilter : IFilter, IValueMappedFilter
{
    public static ZeroValueFilter Default { get; } = new(FilterCore.Default, ValueSource.Empty);

    private ZeroValueFilter(FilterCore filterCore, ValueSource valueSource)
    {
        FilterCore = filterCore;
        ValueSource = valueSource;

        _selector = new NumberValueSelector(NumberValueFilterOperator.Equals,
            0, ValueSource.ToConstraint());
    }

    public FilterCore FilterCore { get; }

    private NumberValueSelector _selector { get; set; }

    /// <summary>
    /// No icon is assigned, unlike the other data filters.
    /// </summary>
    public AbstractIcons Icon => AbstractIcons.None;

    public FilterKind Kind => FilterKind.Data;

    public string Name => "Zeros";

    public ValueSource ValueSource { get; }

    public ISyntaxNodeSelector GetSelector()
    {
        // Null only on an instance built without its constructor, as SkipConstructor allows during
        // deserialization; the selector is then rebuilt from the stored ValueSource with the same
        // fixed operator and zero comparand.
        return _selector ??= new NumberValueSelector(NumberValueFilterOperator.Equals,
            0, ValueSource.ToConstraint());
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not ZeroValueFilter zeroValueFilter)
        {
            return false;
        }

        // The fixed operator and comparand need no comparison; only core and value source can
        // differ between instances.
        return FilterCore.IsDataEqual(zeroValueFilter.FilterCore) &&
               ValueSource.IsDataEqual(zeroValueFilter.ValueSource);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new ZeroValueFilter(filterCore, ValueSource);
    }

    public IFilter WithValueSource(ValueSource valueSource)
    {
        return new ZeroValueFilter(FilterCore, valueSource);
    }

    public sealed class Serializer : CompositeSerializer<ZeroValueFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<ValueSource>(1, nameof(ValueSource));
        }
    }
}

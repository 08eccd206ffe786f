/*
 * Keeps a data filter, marked obsolete in favour of NumberValueFilter, that selects numbers above
 * zero from the values its ValueSource points to. Its selector is a NumberValueSelector with the
 * GreaterThan operator, threshold 0 and the constraint derived from ValueSource. The constructor
 * builds it, and GetSelector rebuilds it for an instance restored by the serializer, which stores
 * only FilterCore and ValueSource.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

[Obsolete($"Kept for backwards compatibility. Replaced by {nameof(NumberValueFilter)}")]
public class PositiveValueFilter : IFilter, IModifiableObject, IValueMappedFilter, ISyntaxFilter
{
    private PositiveValueFilter(FilterCore filterCore, ValueSource valueSource)
    {
        FilterCore = filterCore;
        ValueSource = valueSource;
        _selector = new NumberValueSelector(NumberValueFilterOperator.GreaterThan, 0, valueSource.ToConstraint());
    }

    public FilterCore FilterCore { get; }
    private NumberValueSelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.NumberFilter;
    public FilterKind Kind => FilterKind.Data;

    public string Name => "Positive numbers";

    public ValueSource ValueSource { get; }

    public ISyntaxNodeSelector GetSelector()
    {
        // The operator, the threshold and the constraint must stay identical to the constructor's,
        // or restored filters would select differently from freshly built ones.
        return _selector ??= new NumberValueSelector(NumberValueFilterOperator.GreaterThan, 0, ValueSource.ToConstraint());
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not PositiveValueFilter that) return false;
        // ValueSource is compared through its own IsDataEqual, in the same way as FilterCore.
        return FilterCore.IsDataEqual(that.FilterCore) && ValueSource.IsDataEqual(that.ValueSource);
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new PositiveValueFilter(filterCore, ValueSource);
    /// <summary>
    /// WithValueSource returns the IFilter interface, not PositiveValueFilter, so callers that need
    /// the concrete type must cast.
    /// </summary>
    public IFilter WithValueSource(ValueSource valueSource) => new PositiveValueFilter(FilterCore, valueSource);

    #region Factories

    public static PositiveValueFilter Default { get; } = new(FilterCore.Default, ValueSource.Empty);

    #endregion
    #region Serialization

    public sealed class Serializer : CompositeSerializer<PositiveValueFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, "FilterCore");
            RegisterMember<ValueSource>(1, "ValueSource");
        }
    }

    #endregion
}

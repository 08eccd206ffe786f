/*
 * Describes a data filter for empty cells. Its ValueSource decides which values are inspected and
 * is turned into a constraint for an EmptySelector. Besides the core, the value source can be
 * replaced through WithValueSource, and both With methods return new instances. The serializer
 * stores both members and supplies a default value source during migration.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class EmptyFilter : IFilter, IModifiableObject, ISyntaxFilter, IValueMappedFilter
{
    /// <summary>
    /// Outside code can only get an instance here, since the constructor is private; other settings
    /// come from the With methods.
    /// </summary>
    public static EmptyFilter Default { get; } = new EmptyFilter(FilterCore.Default, ValueSource.Empty);

    private EmptyFilter(FilterCore filterCore, ValueSource valueSource)
    {
        FilterCore = filterCore;
        ValueSource = valueSource;
        // ToConstraint converts the value source into the form EmptySelector takes.
        _selector = new EmptySelector(ValueSource.ToConstraint());
    }

    public FilterCore FilterCore { get; }
    private EmptySelector _selector { get; set; }
    public AbstractIcons Icon => AbstractIcons.MinusSquare;

    public FilterKind Kind => FilterKind.Data;

    public string Name => "Empty cells";

    public ValueSource ValueSource { get; }

    public ISyntaxNodeSelector GetSelector()
    {
        // Covers an instance whose constructor did not run, building the selector from ValueSource
        // on first call and keeping it.
        return _selector ??= new EmptySelector(ValueSource.ToConstraint());
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not EmptyFilter emptyFilter)
        {
            return false;
        }

        // Value sources are compared through IsDataEqual, not by reference.
        return FilterCore.IsDataEqual(emptyFilter.FilterCore) &&
            ValueSource.IsDataEqual(emptyFilter.ValueSource);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new EmptyFilter(filterCore, ValueSource);
    }

    public IFilter WithValueSource(ValueSource valueSource)
    {
        return new EmptyFilter(FilterCore, valueSource);
    }

    public sealed class Serializer : CompositeSerializer<EmptyFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<ValueSource>(1, nameof(ValueSource));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Gives member 1, the ValueSource, the migration default ValueSource.Empty, the same
            // value Default uses.
            message.SetMigrationDefaultValue(1, ValueSource.Empty);
        }
    }
}

/*
 * Defines a data filter that selects a count of trailing paragraphs, given by Number. FilterCore
 * and Number are serialized as members 0 and 1, and older data without Number migrates to 1. The
 * selector is built from Number in the constructor or lazily in GetSelector, and the With methods
 * return new instances.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.TextFilters;

public sealed class LastParagraphCriteria : IFilter, ISyntaxFilter
{
    public sealed class Serializer : CompositeSerializer<LastParagraphCriteria>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<int>(1, nameof(Number));
        }

        /// <summary>
        /// Gives member 1 the value c_defaultNumber (1) when it is absent from the data.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(1, c_defaultNumber);
        }
    }

    #region Ctor

    private LastParagraphCriteria(FilterCore filterCore, int number)
    {
        FilterCore = filterCore ?? throw new ArgumentNullException(nameof(filterCore));
        Number = number;
        _selector = new LastParagraphsSelector(Number);
    }

    #endregion Ctor

    #region Fields

    private const int c_defaultNumber = 1;

    /// <summary>
    /// Can be null on an instance built with the constructor skipped, which is why GetSelector
    /// rebuilds it.
    /// </summary>
    private LastParagraphsSelector? _selector;

    #endregion Fields

    #region Properties

    public FilterCore FilterCore { get; }
    public AbstractIcons Icon => AbstractIcons._addCellCopy;
    public FilterKind Kind => FilterKind.Data;
    public string Name => "Last paragraph";
    public int Number { get; }
    public static LastParagraphCriteria Default { get; } = new(FilterCore.Default, c_defaultNumber);

    #endregion Properties

    #region Methods

    public ISyntaxNodeSelector GetSelector()
    {
        // Creates and caches the selector from Number when the field is still null.
        return _selector ??= new LastParagraphsSelector(Number);
    }

    /// <summary>
    /// Reference equality returns true, any other type returns false, and otherwise FilterCore data
    /// and Number must both match.
    /// </summary>
    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not LastParagraphCriteria otherLastParagraph)
        {
            return false;
        }

        return FilterCore.IsDataEqual(otherLastParagraph.FilterCore)
               && Number == otherLastParagraph.Number;
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new LastParagraphCriteria(filterCore, Number);
    }

    /// <summary>
    /// Copies FilterCore into a new filter with a new Number; the value is not range-checked here.
    /// </summary>
    public LastParagraphCriteria WithNumber(int number)
    {
        return new LastParagraphCriteria(FilterCore, number);
    }

    #endregion Methods
}

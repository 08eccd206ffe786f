/*
 * Matches syntax nodes by their text, choosing a selector from the context: whole text values with
 * a value-source constraint, paragraphs, words, or, for the data-type context, single text runs.
 * The constructor and GetSelector both route through CreateSelector, so the selector reflects the
 * stored operator, comparand, value source and context. Each With method copies every stored
 * member and swaps one, and the serializer persists the same five members by index.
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
/// A filter that checks whether the string value of a node matches the text filter's
/// comparand according to the text filter's operator, with given context.
/// </summary>
public class StringFilter : IFilter, IValueMappedFilter
{
    /// <summary>
    /// DataType and Default differ only in context; DataType's context makes CreateSelector ignore
    /// the operator and comparand.
    /// </summary>
    public static StringFilter DataType { get; } = new(
        FilterCore.Default, StringComparisonOperator.Equals,
        string.Empty, ValueSource.Empty, StringFilterContext.DataType);

    public static StringFilter Default { get; } = new(
        FilterCore.Default, StringComparisonOperator.Equals,
        string.Empty, ValueSource.Empty, StringFilterContext.Text);

    private StringFilter(FilterCore filterCore, StringComparisonOperator @operator,
        string comparand, ValueSource valueSource, StringFilterContext context)
    {
        FilterCore = filterCore;
        Operator = @operator;
        Comparand = comparand;
        ValueSource = valueSource;
        Context = context;

        _selector = CreateSelector(context, @operator, comparand, valueSource);
    }

    public bool CaseSensitive { get; }
    public string Comparand { get; }
    public StringFilterContext Context { get; }
    public FilterCore FilterCore { get; }

    private ISyntaxNodeSelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.AccessibilityText;
    public FilterKind Kind => FilterKind.Data;
    public string Name =>
        Context == StringFilterContext.DataType ? "Text" : "Match text";

    public StringComparisonOperator Operator { get; }
    public ValueSource ValueSource { get; }

    private static ISyntaxNodeSelector CreateSelector(
        StringFilterContext context,
        StringComparisonOperator @operator,
        string comparand,
        ValueSource valueSource)
    {
        // Only the Text context uses valueSource; Paragraph and Word match on operator and
        // comparand alone, and every other context, DataType included, falls back to a
        // SingleRunSelector<TextRun> built without operator, comparand or value source.
        return context switch
        {
            StringFilterContext.Text => new TextValueSelector(@operator, comparand, valueSource.ToConstraint()),
            StringFilterContext.Paragraph => new ParagraphValueSelector(@operator, comparand),
            StringFilterContext.Word => new WordValueSelector(@operator, comparand),
            _ => new SingleRunSelector<TextRun>()
        };
    }

    public ISyntaxNodeSelector GetSelector()
    {
        // Null only when the constructor was skipped, as under SkipConstructor during
        // deserialization; the selector is then rebuilt once from the stored members.
        return _selector ??= CreateSelector(Context, Operator, Comparand, ValueSource);
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not StringFilter textFilter)
        {
            return false;
        }

        // string.Equals is ordinal and case-sensitive, so comparands "Total" and "total" make two
        // filters unequal.
        return FilterCore.IsDataEqual(textFilter.FilterCore) &&
               Operator == textFilter.Operator &&
               Comparand.Equals(textFilter.Comparand) &&
               ValueSource.IsDataEqual(textFilter.ValueSource) &&
               Context == textFilter.Context;
    }

    public StringFilter WithComparand(string comparand)
    {
        return new StringFilter(FilterCore, Operator, comparand, ValueSource, Context);
    }

    /// <summary>
    /// Switching context rebuilds the selector, so a Text filter moved to Word stops applying its
    /// value-source constraint while still keeping ValueSource stored.
    /// </summary>
    public StringFilter WithContext(StringFilterContext context)
    {
        return new StringFilter(FilterCore, Operator, Comparand, ValueSource, context);
    }

    public StringFilter WithOperator(StringComparisonOperator @operator)
    {
        return new StringFilter(FilterCore, @operator, Comparand, ValueSource, Context);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new StringFilter(filterCore, Operator, Comparand, ValueSource, Context);
    }

    public IFilter WithValueSource(ValueSource valueSource)
    {
        return new StringFilter(FilterCore, Operator, Comparand, valueSource, Context);
    }

    public sealed class Serializer : CompositeSerializer<StringFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<StringComparisonOperator>(1, nameof(Operator));
            RegisterMember<string>(2, nameof(Comparand));
            RegisterMember<ValueSource>(3, nameof(ValueSource));
            RegisterMember<StringFilterContext>(4, nameof(Context));
        }

        /// <summary>
        /// Serialized data without member 4 is read with the Text context, matching Default rather
        /// than DataType.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(4, StringFilterContext.Text);
        }
    }
}

/*
 * Represents one block of text as an immutable, ordered array of inline items, which a Text holds
 * as one of its blocks. Factory methods and the private constructor store the inlines as given,
 * and style or localization changes build a new Paragraph instead of altering this one. Equals
 * compares inlines with their own equality, while IsDataEqual compares them under a ContentConfig.
 * The nested serializer stores the inlines as member 1 and lifts older data, kept as member 0 in
 * an earlier content shape, into that member.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Migrators;

namespace Dratanor.Data.Infrastructure;

public sealed class Paragraph
    : IBlock,
        IDataEquatable<Paragraph, ContentConfig>,
        Dratanor.Data.MigrationTypes.ITextContentV1
{
    /// <summary>
    /// Shared instance with no inlines, set by the static constructor; IsEmpty is true for it.
    /// </summary>
    public static readonly Paragraph Empty;

    static Paragraph()
    {
        Empty = new(ImmutableArray<IInline>.Empty);
    }

    public static Paragraph FromInline(IInline inline) => new([inline]);

    public static Paragraph FromInlines(IEnumerable<IInline> inlines) => new(
        inlines.ToImmutableArray());

    public static Paragraph FromInlines(params ImmutableArray<IInline> inlines) => new(inlines);

    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<Paragraph>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Member 0 is registered only as a migration source holding the earlier content shape,
            // while Inlines is stored as member 1.
            RegisterMigration<ImmutableArray<Dratanor.Data.MigrationTypes.ITextContentV1>>(0u);
            RegisterMember(
                1u,
                nameof(Inlines));
        }

        protected override void Migrate(Dratanor.Serialization.Composites.IMigrationMessage message)
        {
            // Converts member 0 into member 1 with TextContentV1Migrator.MigrateInlines, with an
            // empty inline array as the fallback value.
            message.MigrateWithFallback<ImmutableArray<Dratanor.Data.MigrationTypes.ITextContentV1>, ImmutableArray<IInline>>(
                0u,
                1u,
                Dratanor.Data.Migrators.TextContentV1Migrator.MigrateInlines,
                ImmutableArray<IInline>.Empty);
        }
    }

    private Paragraph(ImmutableArray<IInline> inlines) => Inlines = inlines;

    public ImmutableArray<IInline> Inlines
    {
        get;
    }

    /// <summary>
    /// Only the inline count matters, so a paragraph holding one run with empty text is not empty.
    /// </summary>
    public bool IsEmpty => Inlines.Length == 0;

    public bool Equals(Paragraph? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // The paragraphs are equal when they hold the same inlines in the same order, each
        // compared with its own Equals.
        return Inlines.SequenceEqual(other.Inlines);
    }

    public sealed override bool Equals(object? obj) => obj is Paragraph p && Equals(p);

    public sealed override int GetHashCode()
    {
        var hashCode = default(HashCode);
        hashCode.AddRange(Inlines);
        return hashCode.ToHashCode();
    }

    /// <summary>
    /// A block that is not a Paragraph is never data-equal to this one.
    /// </summary>
    public bool IsDataEqual(IBlock? other, ContentConfig config) =>
        other is Paragraph p && IsDataEqual(p, config);

    public bool IsDataEqual(Paragraph? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return Inlines.IsSequenceDataEqual(other.Inlines, config);
    }

    /// <summary>
    /// Inline texts are joined with no separator, so runs "Total: " and "42" give "Total: 42".
    /// </summary>
    public string ToPlainText() => string.Join("", Inlines.Select(r => r.ToPlainText()));

    /// <summary>
    /// Each inline restyles itself, and the inlines keep their order.
    /// </summary>
    public IBlock TransformStyle(Func<TextStyle, TextStyle> transformation) => Inlines
        .Select(x => x.TransformStyle(transformation))
        .Pipe(x => new Paragraph(x.ToImmutableArray()));

    /// <summary>
    /// Only NumberRun inlines receive the localization info; every other inline is reused unchanged
    /// in its original position.
    /// </summary>
    public IBlock WithLocalizationInfo(Dratanor.Data.Localization.LocalizationInfo localizationInfo) =>
        new Paragraph(Inlines.Select(inline =>
            {
                if (inline is not NumberRun numberRun)
                {
                    return inline;
                }

                var result = numberRun.WithLocalizationInfo(localizationInfo);
                return result;
            })
            .ToImmutableArray());
}

using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Data.Localization;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.Migrators;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// A cell with content
/// </summary>
public sealed class ContentCell : IDataEquatable<ContentCell, ContentConfig>
{
    /// <summary>
    /// The shared empty cell has empty text, no interior style and no formula, so IsEmpty is true
    /// for it.
    /// </summary>
    public static readonly ContentCell Empty = new(global::Dratanor.Data.Infrastructure.Text.Empty, InteriorStyle.Empty, null);

    public ContentCell(Text content, InteriorStyle interiorStyle, string? formula = null)
    {
        Content = content;
        InteriorStyle = interiorStyle;
        Formula = formula;
    }

    /// <summary>
    /// A cell with no interior style and no formula.
    /// </summary>
    public ContentCell(Text content)
        : this(content, InteriorStyle.Empty)
    {
    }

    public Text Content { get; }

    public InteriorStyle InteriorStyle { get; }

    public string? Formula { get; }

    public CellData Data => new(Content, Formula);

    /// <summary>
    /// A cell holding only a formula is not empty, even if it has no computed content yet.
    /// </summary>
    public bool IsEmpty => Content.IsEmpty && Formula is null;

    public bool Equals(ContentCell? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return other is not null
               && Content.Equals(other.Content)
               && InteriorStyle.Equals(other.InteriorStyle)
               && Formula == other.Formula;
    }

    public override bool Equals(object? obj)
    {
        return obj is ContentCell other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Only Content feeds the hash. Cells that differ only in style or formula fall into the
        // same bucket but still compare unequal.
        return Content.GetHashCode();
    }

    public bool IsDataEqual(ContentCell? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // The formula is always compared, whatever the config flags say.
        return InteriorStyle.IsDataEqual(other.InteriorStyle, config)
            && Content.IsDataEqual(other.Content, config)
            && Formula == other.Formula;
    }

    public ContentCell WithContent(Text content)
    {
        return new(content, InteriorStyle, Formula);
    }

    /// <summary>
    /// Assigns a new formula. The <see cref="Content"/> is preserved. Note that the value should be calculatable later
    /// </summary>
    /// <param name="formula">The formula string</param>
    /// <returns>A new instance with the same <see cref="InteriorStyle"/> and an updated <see cref="Formula"/></returns>
    public ContentCell WithFormula(string formula)
    {
        return new ContentCell(Content, InteriorStyle, formula);
    }

    /// <summary>
    /// When this contains a formula, it replaces its <see cref="Content"/> with the <paramref name="original"/>'s content,
    /// but preserves its own <see cref="Formula"/>.
    /// </summary>
    public ContentCell WithOriginalContentIfFormula(ContentCell original)
    {
        // Cells without a formula are returned unchanged, so the content of the original cell is
        // used only when there is a formula.
        if (Formula is null)
        {
            return this;
        }

        return new(original.Content, InteriorStyle, Formula);
    }

    public sealed class Serializer : CompositeSerializer<ContentCell>
    {
        [SuppressMessage("Reliability", "CA2012:Use ValueTasks correctly", Justification = "Configuration is safe")]
        protected override void Configure()
        {
            SkipConstructor = true;

            // Id 0 is kept only to read the older single-content format. Its data moves to id 2
            // during migration.
            RegisterMigration<ITextContentV1>(0);
            RegisterMember<InteriorStyle>(1, nameof(InteriorStyle));
            RegisterMember<Text>(2, nameof(Content));
            RegisterMember<string?>(3, nameof(Formula));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // If the old content cannot be migrated, the cell falls back to empty text instead of
            // failing to load.
            message.MigrateWithFallback<ITextContentV1, Text>(0, 2, TextContentV1Migrator.Migrate, global::Dratanor.Data.Infrastructure.Text.Empty);
            // Older data had no formula member, so those cells load with a null formula.
            message.SetMigrationDefaultValue(3, null);
        }
    }
}

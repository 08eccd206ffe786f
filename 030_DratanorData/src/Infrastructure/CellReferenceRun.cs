/*
 * An immutable inline that refers to another cell by its CellDataKey and carries a text style.
 * Equality uses the key and the style, while IsDataEqual checks the key only under the Value flag.
 * The nested serializer stores the key and the style as members 0 and 1.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.MigrationTypes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// Represents an inline that is a reference to a cell
/// </summary>
public sealed class CellReferenceRun : IInline, ITextContentV1
{
    public CellReferenceRun(CellDataKey cellKey, TextStyle textStyle)
    {
        CellKey = cellKey;
        TextStyle = textStyle ?? throw new ArgumentNullException(nameof(textStyle));
    }

    public CellDataKey CellKey { get; }

    public TextStyle TextStyle { get; }

    public bool Equals(CellReferenceRun? other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return CellKey.Equals(other.CellKey) &&
               TextStyle.Equals(other.TextStyle);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as CellReferenceRun);
    }

    public override int GetHashCode()
    {
        // Hashing uses only the key, which stays consistent with Equals because equal runs always
        // share a key.
        return CellKey.GetHashCode();
    }

    public bool IsDataEqual(CellReferenceRun? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // Unlike BooleanRun, RenderedValue alone does not compare the key, so two runs pointing at
        // different cells match when only that flag is set and the styles agree.
        if (config.HasFlag(ContentConfig.Value))
        {
            if (!CellKey.Equals(other.CellKey))
            {
                return false;
            }
        }

        return TextStyle.IsDataEqual(other.TextStyle, config);
    }

    public bool IsDataEqual(IInline? other, ContentConfig config)
    {
        return other is CellReferenceRun run && IsDataEqual(run, config);
    }

    public string ToPlainText()
    {
        // The reference yields an empty string rather than any content from the referenced cell.
        return string.Empty;
    }

    public IInline WithTextStyle(TextStyle textStyle)
    {
        return new CellReferenceRun(CellKey, textStyle);
    }

    public sealed class Serializer : CompositeSerializer<CellReferenceRun>
    {
        [SuppressMessage("Reliability", "CA2012:Use ValueTasks correctly", Justification = "Configuration is safe")]
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<CellDataKey>(0, nameof(CellKey));
            RegisterMember<TextStyle>(1, nameof(TextStyle));
        }
    }
}

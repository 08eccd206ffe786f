/*
 * Models the smallest piece of styled text: a non-null string paired with a non-null TextStyle,
 * both fixed at construction. WithTextStyle produces a new run with the same text. Equals compares
 * the text ordinally and the style with TextStyle.Equals, while IsDataEqual lets a ContentConfig
 * decide whether text and style take part. The nested serializer stores Text as member 0 and
 * TextStyle as member 1.
 */
namespace Dratanor.Data.Infrastructure;

public sealed class TextRun
    : IInline,
        IDataEquatable<TextRun, ContentConfig>,
        Dratanor.Data.MigrationTypes.ITextContentV1
{
    public static TextRun FromString(string text) => new(text, TextStyle.Empty);

    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<TextRun>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0u, nameof(Text));
            RegisterMember(1u, nameof(TextStyle));
        }
    }

    public TextRun(string text, TextStyle textStyle)
    {
        // A null for either argument throws ArgumentNullException, so Text and TextStyle are never
        // null after construction.
        Text = text ?? throw new ArgumentNullException(nameof(text));
        TextStyle = textStyle ?? throw new ArgumentNullException(nameof(textStyle));
    }

    /// <summary>
    /// A run with no style of its own.
    /// </summary>
    public TextRun(string text)
        : this(text, TextStyle.Empty)
    {
    }

    /// <summary>
    /// Since the constructor rejects null, this is true only for an empty string.
    /// </summary>
    public bool IsEmpty => string.IsNullOrEmpty(Text);

    public string Text
    {
        get;
    }

    public TextStyle TextStyle
    {
        get;
    }

    public bool Equals(TextRun? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return Text.Equals(other.Text) && TextStyle.Equals(other.TextStyle);
    }

    public sealed override bool Equals(object? obj) => Equals(obj as TextRun);

    /// <summary>
    /// Hashes the text only: runs that are equal share their text and so their hash, while runs
    /// that differ only in style collide.
    /// </summary>
    public sealed override int GetHashCode() => Text.GetHashCode();

    public bool IsDataEqual(IInline? other, ContentConfig config)
    {
        // Any other inline type is never data-equal to a TextRun.
        return other is TextRun textRun && IsDataEqual(textRun, config);
    }

    public bool IsDataEqual(TextRun? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // The text is compared when config contains Value or RenderedValue.
        if (config.HasFlag(ContentConfig.Value) && !Text.Equals(other.Text))
        {
            return false;
        }

        if (config.HasFlag(ContentConfig.RenderedValue) && !Text.Equals(other.Text))
        {
            return false;
        }

        // TextStyle.IsDataEqual ignores style unless config contains TextStyle, so with Value
        // alone the run "5" in bold and the run "5" unstyled are data-equal.
        return TextStyle.IsDataEqual(other.TextStyle, config);
    }

    public string ToPlainText() => Text;

    /// <summary>
    /// The text is kept and only the style is replaced.
    /// </summary>
    public IInline WithTextStyle(TextStyle textStyle)
    {
        return new TextRun(Text, textStyle);
    }
}

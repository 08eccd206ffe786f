/*
 * A styleless inline standing for a line break. Every instance reports TextStyle.Empty, so all
 * LineBreak objects are equal and hash alike. The serializer stores no members.
 */
using Dratanor.Data.MigrationTypes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// Represents a line break character like '\n' or '\r\n'
/// </summary>
public sealed class LineBreak : IInline, ITextContentV1
{
    private const string c_lineBreakCharacter = "\r\n";
    
    public TextStyle TextStyle => TextStyle.Empty;

    public bool Equals(LineBreak? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        
        return other is not null && TextStyle.Equals(other.TextStyle);

    }
    
    public override bool Equals(object? obj)
    {
        return Equals(obj as LineBreak);
    }

    public override int GetHashCode()
    {
        return TextStyle.GetHashCode();
    }

    public bool IsDataEqual(IInline? other, ContentConfig config)
    {
        return other is LineBreak run && IsDataEqual(run, config);
    }
    
    public bool IsDataEqual(LineBreak? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }
        
        // Both styles are Empty, so the result depends only on how TextStyle.IsDataEqual treats
        // two empty styles.
        return TextStyle.IsDataEqual(other.TextStyle, config);
    }

    public string ToPlainText()
    {
        // This is always the two-character carriage return plus line feed, whatever the platform;
        // ListBlock and ListItem join with Environment.NewLine instead.
        return c_lineBreakCharacter;
    }

    public IInline WithTextStyle(TextStyle textStyle)
    {
        // Styles are ignored and the same instance comes back, so style transformations leave line
        // breaks unchanged.
        return this;
    }

    public sealed class Serializer : CompositeSerializer<LineBreak>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}

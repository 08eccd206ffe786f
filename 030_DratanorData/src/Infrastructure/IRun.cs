namespace Dratanor.Data.Infrastructure;

/// <summary>
/// A piece of text content with one text style.
/// </summary>
public interface IRun : ITextContent, IDataEquatable<IRun, ContentConfig>, IDataEquatable<ITextContent, ContentConfig>
{
    TextStyle TextStyle { get; }

    IRun WithTextStyle(TextStyle textStyle);
}

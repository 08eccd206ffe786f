namespace Dratanor.Data.Infrastructure;

/// <summary>
/// Text content of a cell in the run and paragraph model.
/// </summary>
public interface ITextContent
{
    string ToPlainText();

    ITextContent TransformStyle(Func<TextStyle, TextStyle> transformation);
}

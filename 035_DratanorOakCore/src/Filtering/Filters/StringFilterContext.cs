namespace Dratanor.Oak.Core.Filtering.Filters;

/// <summary>
/// What a text filter compares: the whole text, a paragraph, a word, or the kind of data.
/// </summary>
public enum StringFilterContext
{
    Text,
    Paragraph,
    Word,
    DataType,
}

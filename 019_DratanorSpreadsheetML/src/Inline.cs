namespace Dratanor.SpreadsheetML;

/// <summary>
/// Represents an inline style and value.
/// </summary>
/// <param name="Bold">Whether this entire bit of text is styled as bold.</param>
/// <param name="Italic">Whether this entire bit of text is styled as italic.</param>
/// <param name="Underline">Whether this entire bit of text is styled as underlined.</param>
/// <param name="Strikethrough">Whether this entire bit of text is styled as struck-through.</param>
/// <param name="Superscript">Whether this entire bit of text is styled as superscript.</param>
/// <param name="Subscript">Whether this entire bit of text is styled as subscript.</param>
/// <param name="Font">Font name to use to display this entire bit of text.</param>
/// <param name="Value">Actual text.</param>
public sealed record Inline(
    bool Bold,
    bool Italic,
    bool Underline,
    bool Strikethrough,
    bool Superscript,
    bool Subscript,
    InnerFont Font,
    string Value) : IInline;

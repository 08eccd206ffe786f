namespace Dratanor.SpreadsheetML;

/// <summary>
/// A piece of a cell's Data element: a styled <see cref="Inline"/> text or a <see cref="LineBreak"/>.
/// </summary>
public interface IInline
{
}

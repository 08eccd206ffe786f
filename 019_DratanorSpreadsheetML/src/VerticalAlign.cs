/*
 * Baseline placement of font text; None is the zero value and the default.
 */
namespace Dratanor.SpreadsheetML;

public enum VerticalAlign
{
    None,
    Subscript,
    Superscript
}

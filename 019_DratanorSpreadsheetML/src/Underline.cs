/*
 * Font underline kinds; None is the zero value and so the default.
 */
namespace Dratanor.SpreadsheetML;

// <Font ss:Underline="Single">
public enum Underline
{
    None,
    Single,
    Double,
    SingleAccounting,
    DoubleAccounting
}

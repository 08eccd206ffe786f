/*
 * Border sides, declared left, top, right, bottom, so Left is the zero value and the default.
 */
namespace Dratanor.SpreadsheetML;

// <Border ss:Position="Left">
public enum Position
{
    Left,
    Top,
    Right,
    Bottom
}

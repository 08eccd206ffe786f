/*
 * Ten theme base slots: text and background pairs at 0 to 3, and accents at 4 to 9.
 */
namespace Dratanor.Oak.Core.Theming;

public enum ThemeBaseIndex
{
    Text1 = 0,
    Background1 = 1,
    Text2 = 2,
    Background2 = 3,
    Accent1 = 4,
    Accent2 = 5,
    Accent3 = 6,
    Accent4 = 7,
    Accent5 = 8,
    Accent6 = 9,
}

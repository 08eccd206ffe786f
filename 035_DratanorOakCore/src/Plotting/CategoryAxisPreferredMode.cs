/*
 * Preferred category axis mode with fixed values: Automatic 0, Text 1 and DateValue 2.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum CategoryAxisPreferredMode
{
    Automatic = 0,

    Text = 1,

    DateValue = 2
}

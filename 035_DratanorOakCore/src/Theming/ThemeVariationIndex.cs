/*
 * Base color at zero, followed by five variations numbered 1 to 5.
 */
namespace Dratanor.Oak.Core.Theming;

public enum ThemeVariationIndex
{
	BaseColor = 0,
	Variation1 = 1,
	Variation2 = 2,
    Variation3 = 3,
    Variation4 = 4,
    Variation5 = 5,
}

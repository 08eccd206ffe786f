/*
 * Maps border line styles between the content model and the element model's Line, and gives each
 * style a numeric priority. It also holds border weight constants, ordered from Hairline up
 * through Thin and Medium to Thick.
 */
namespace Dratanor.Data.Helpers;

using Dratanor.Data.Infrastructure.Content;
using Dratanor.Elements.Primitives;

using BorderLineStyle = Infrastructure.Content.BorderLineStyle;

public static class StyleHelper
{
    public static readonly double BorderWeightHairline = 0.5;
    public static readonly double BorderWeightMedium = 2;
    public static readonly double BorderWeightThick = 3;
    public static readonly double BorderWeightThin = 1;

    /// <summary>
    /// Double maps to Solid here, as do DashDot, DashDotDot and any unlisted style.
    /// </summary>
    public static Line GetLineFromStyle(BorderLineStyle borderLineStyle)
        => borderLineStyle switch
        {
            BorderLineStyle.Dash => Line.Dash,
            BorderLineStyle.Dot => Line.Dot,
            BorderLineStyle.Double => Line.Solid,
            BorderLineStyle.SpacedDot => Line.SpacedDot,
            BorderLineStyle.MediumDash => Line.MediumDash,
            BorderLineStyle.LongDash => Line.LongDash,
            _ => Line.Solid
        };

    /// <summary>
    /// Priorities run from SpacedDot at 1 to Double at 9. Any other style gets 0, below all listed
    /// ones.
    /// </summary>
    public static int GetPriorityFromStyle(BorderLineStyle style)
        => style switch
        {
            BorderLineStyle.SpacedDot => 1,
            BorderLineStyle.Dot => 2,
            BorderLineStyle.DashDotDot => 3,
            BorderLineStyle.DashDot => 4,
            BorderLineStyle.Dash => 5,
            BorderLineStyle.MediumDash => 6,
            BorderLineStyle.LongDash => 7,
            BorderLineStyle.Solid => 8,
            BorderLineStyle.Double => 9,
            _ => 0
        };

    /// <summary>
    /// Checks the Line flags in a fixed order and returns the first that is set. A Line with none
    /// of these flags gives Solid, so Double, DashDot and DashDotDot are never returned.
    /// </summary>
    public static BorderLineStyle GetStyleFromLine(Line line)
    {
        if (line.IsDash)
        {
            return BorderLineStyle.Dash;
        }
        else if (line.IsDot)
        {
            return BorderLineStyle.Dot;
        }
        else if (line.IsSpacedDot)
        {
            return BorderLineStyle.SpacedDot;
        }
        else if (line.IsMediumDash)
        {
            return BorderLineStyle.MediumDash;
        }
        else if (line.IsLongDash)
        {
            return BorderLineStyle.LongDash;
        }

        return BorderLineStyle.Solid;
    }
}

/*
 * Finds the next tab stop strictly after a position. It tries the line's indent first, then custom
 * stops in their stored order, then fallback-width steps counted from the last stop passed.
 */
namespace Dratanor.Elements.Text;

public static class TabStopCalculator
{
    public static TabStop GetTabStopAfter(this TextRuler ruler, double position, bool isFirstLine)
    {
        // The fallback grid below divides by this width.
        if (ruler.TabStops.FallbackTabWidth <= 0)
        {
            throw new InvalidOperationException("FallbackTabWidth");
        }

        var lineStart = ruler.Indentation.LeftIndentation + (isFirstLine ? ruler.Indentation.FirstLineIndentation : ruler.Indentation.HangingIndentation);
        if (position < lineStart)
        {
            return new TabStop(lineStart);
        }

        if (isFirstLine)
        {
            lineStart = ruler.Indentation.LeftIndentation + ruler.Indentation.HangingIndentation;

            if (position < lineStart)
            {
                return new TabStop(lineStart);
            }
        }

        // Takes the first stop past position, so custom stops must be ascending. On the grid,
        // anchor 0, width 35.43307 and position 40 give n = 2, a stop at 70.87.
        foreach (var customTabStop in ruler.TabStops.CustomTabStops)
        {
            lineStart = customTabStop.Position;
            if (position < lineStart)
            {
                return customTabStop;
            }
        }

        // else, calculate position based on the position and fallback tab width

        // n = floor((x - ls) / w)
        var n = (int)Math.Floor((position - lineStart) / ruler.TabStops.FallbackTabWidth) + 1;

        // P = _ls + n(w)
        lineStart += n * ruler.TabStops.FallbackTabWidth;

        return new TabStop(lineStart);
    }
}

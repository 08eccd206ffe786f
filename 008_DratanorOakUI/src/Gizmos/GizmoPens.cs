namespace Dratanor.Oak.UI.Gizmos
{
    using System;
    using System.Windows.Media;

    /// <summary>
    /// The pens the gizmos draw with.
    /// </summary>
    public static class GizmoPens
    {
        static GizmoPens()
        {
            var white = new Pen(Brushes.White, 1);
            white.Freeze();
            White = white;
        }

        public static Pen White { get; }

        /// <summary>
        /// Traces a highlighted line at its own thickness, and at least a hairline wide so a thin
        /// line stays visible.
        /// </summary>
        public static Pen HighlightLine(double lineThickness, double hairline)
        {
            return new Pen(GizmoBrushes.HighlightOutline, Math.Max(lineThickness, hairline));
        }
    }
}

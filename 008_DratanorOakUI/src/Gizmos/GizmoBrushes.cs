namespace Dratanor.Oak.UI.Gizmos
{
    using System.Windows.Media;

    /// <summary>
    /// The frozen brushes the gizmos and their controls draw with: a highlight (orange), a
    /// selection (teal) and the greys of the add-in's palette.
    /// </summary>
    public static class GizmoBrushes
    {
        static GizmoBrushes()
        {
            LineContrastBrush = Brushes.White;

            // An alpha of 1 keeps the brush practically invisible while still letting the area it
            // fills receive mouse hits.
            AlmostTransparentBrush = Freeze(Color.FromArgb(1, 128, 128, 128));
            LineSolidBrush = Freeze(Color.FromRgb(160, 160, 160));

            HighlightBackground = Freeze(Color.FromArgb(80, 237, 137, 54));
            HighlightBorder = Freeze(Color.FromArgb(160, 237, 137, 54));
            // The outline around a highlighted element is the highlight's border colour.
            HighlightOutline = HighlightBorder;

            SelectionOutline = Freeze(Color.FromRgb(56, 178, 172));
            SelectionOutlineTransparent = Freeze(Color.FromArgb(80, 56, 178, 172));
            SelectionBackground = Freeze(Color.FromArgb(40, 56, 178, 172));
            DragHandle = SelectionOutline;
            DarkerRangeBackground = Freeze(Color.FromArgb(60, 74, 85, 104));

            GruntGray300 = Freeze(Color.FromRgb(203, 213, 224));
            GruntGray400 = Freeze(Color.FromRgb(160, 174, 192));
            GruntGray700 = Freeze(Color.FromRgb(74, 85, 104));
        }

        public static Brush AlmostTransparentBrush { get; }
        public static Brush DarkerRangeBackground { get; }
        public static Brush DragHandle { get; }
        public static Brush GruntGray300 { get; }
        public static Brush GruntGray400 { get; }
        public static Brush GruntGray700 { get; }
        public static Brush HighlightBackground { get; }
        public static Brush HighlightBorder { get; }
        public static Brush HighlightOutline { get; }
        public static Brush LineContrastBrush { get; }
        public static Brush LineSolidBrush { get; }
        public static Brush SelectionBackground { get; }
        public static Brush SelectionOutline { get; }
        public static Brush SelectionOutlineTransparent { get; }

        private static Brush Freeze(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}

/*
 * Creates six pink Ellipse placeholders: a toggle, a separator and a shade for days, and the same
 * three for weeks, each with its own fixed size. The properties are get-only, so these shapes are
 * set once in the constructor, and each instance makes new ones. A WPF element can have only one
 * parent, so each shape can be placed in one spot at a time.
 */
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Dratanor.Oak.UI.Design
{
    class GanttAxisGranularityDVM
    {
        public GanttAxisGranularityDVM()
        {
            // The toggles are 28 by 28; the separators and shades below are 20 by 20.
            DaysToggleProperty = new Ellipse()
            {
                Fill = Brushes.Pink,
                Width = 28,
                Height = 28
            };
            DaysSeparatorProperty = new Ellipse()
            {
                Fill = Brushes.Pink,
                Width = 20,
                Height = 20
            };
            DaysShadeProperty = new Ellipse()
            {
                Fill = Brushes.Pink,
                Width = 20,
                Height = 20
            };
            WeeksToggleProperty = new Ellipse()
            {
                Fill = Brushes.Pink,
                Width = 28,
                Height = 28
            };
            WeeksSeparatorProperty = new Ellipse()
            {
                Fill = Brushes.Pink,
                Width = 20,
                Height = 20
            };
            WeeksShadeProperty = new Ellipse()
            {
                Fill = Brushes.Pink,
                Width = 20,
                Height = 20
            };
        }

        public Ellipse DaysSeparatorProperty { get; }
        public Ellipse DaysShadeProperty { get; }
        public Ellipse DaysToggleProperty { get; }
        public Ellipse WeeksSeparatorProperty { get; }
        public Ellipse WeeksShadeProperty { get; }
        public Ellipse WeeksToggleProperty { get; }

    }
}

/*
 * Holds a settable list of two WPF Path shapes parsed from path markup: three orange bars standing
 * on y 21, and a pink 4-by-4 square stacked on the first bar between y 9 and 13.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Dratanor.Oak.UI.Design;

internal sealed class ChartIconDVM
{
    public List<Path> Paths { get; set; } =
    [
        new Path
        {
            Fill = Brushes.Orange,
            Data = Geometry.Parse(
                "M4 13H8V21H4V13Z M10 16H14V21H10V16Z M16 11H20V21H16V11Z")
        },
        new Path
        {
            Fill = Brushes.Pink,
            Data = Geometry.Parse(
                "M4 9H8V13H4V9Z")
        }
    ];
}

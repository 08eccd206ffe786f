/*
 * A categorical auxiliary drawn as a value jump with a label, a line color, a line thickness and
 * an integer direction sign.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IValueJumpAuxiliary : ICategoricalPlotAuxiliary
{
    ChartLabel Label { get; }

    Color LineColor { get; }

    double LineThickness { get; }

    int DirectionSign();
}

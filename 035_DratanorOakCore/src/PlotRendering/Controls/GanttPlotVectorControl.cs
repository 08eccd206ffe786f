/*
 * Wraps one Gantt vector in a rendering package, built once at construction, and hands it to
 * GanttPlotComponent to measure, arrange and render. Arrange and Measure call static members of
 * the component; Render goes through one shared instance.
 */
using System.Collections.Generic;
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.PlotRendering.Plots;

namespace Dratanor.Oak.Core.PlotRendering.Controls;

/// <summary>
/// The control of one vector of a Gantt plot: measures, arranges and renders the vector through the Gantt plot component.
/// </summary>
public sealed class GanttPlotVectorControl
{
    /// <summary>
    /// Held once for every control, since Render is an instance member of the component.
    /// </summary>
    private static readonly GanttPlotComponent s_component = new();

    private readonly GanttPlotVectorRenderingPackage _vectorPackage;

    private GanttPlotVectorControl(GanttVector vector)
        => _vectorPackage = new GanttPlotVectorRenderingPackage(vector);

    public static GanttPlotVectorControl Create(GanttVector vector) => new(vector);

    public GanttArrangeData Arrange(GanttPlotArrangePackage plotPackage)
        => GanttPlotComponent.Arrange(plotPackage, _vectorPackage);

    /// <summary>
    /// Passes only the vector, not the package; the result may be null.
    /// </summary>
    public GanttMeasureData? Measure(GanttPlot plot, Size availableSize)
        => GanttPlotComponent.Measure(plot, _vectorPackage.PlotVector, availableSize);

    public IEnumerable<IRenderArtifact> Render(GanttPlotRenderingPackage plotPackage)
        => s_component.Render(plotPackage, _vectorPackage);
}

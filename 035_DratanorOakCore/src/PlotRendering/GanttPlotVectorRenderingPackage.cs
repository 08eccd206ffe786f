using System;
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Represents the layout instructions for a gantt plot vector.
/// </summary>
public sealed class GanttPlotVectorRenderingPackage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GanttPlotVectorRenderingPackage"/> class.
    /// </summary>
    /// <param name="plotVector">The plot vector.</param>
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="plotVector"/> is <c>null</c>.</exception>
    public GanttPlotVectorRenderingPackage(GanttVector plotVector)
    {
        // A null vector is rejected here, so PlotVector is never null after construction.
        PlotVector = plotVector ?? throw new ArgumentNullException(nameof(plotVector));
    }

    /// <summary>
    /// Gets the plot vector.
    /// </summary>
    public GanttVector PlotVector { get; }
}

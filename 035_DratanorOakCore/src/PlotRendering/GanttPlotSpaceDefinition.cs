using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Represents a plot space definition for a Gantt plot space.
    /// </summary>
    public sealed class GanttPlotSpaceDefinition : IPlotSpaceDefinition
    {
	    /// <summary>
	    /// Creates a new Gantt PlotSpaceDefinition.
	    /// </summary>
	    public GanttPlotSpaceDefinition()
	    {

	    }
    }
}

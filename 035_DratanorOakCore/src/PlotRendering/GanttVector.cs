/*
 * Bundles a list of rows with auxiliary shapes, a plot kind and a primary index into the plot
 * vector for GanttPlotSpaceDefinition.
 */
using System.Collections.Immutable;
using Dratanor.Foundation.Memory;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Every property is set only in the constructor, and the immutable arrays keep the lines and
/// shapes fixed once built.
/// </summary>
public class GanttVector : IPlotVector<GanttPlotSpaceDefinition>
{
	public GanttVector(
		ImmutableArray<IPlotAuxiliaryShape> auxiliaryShapes,
		PlotKind plotKind,
		int primaryIndex,
		ImmutableArray<GanttVectorLine> lines) {
		this.AuxiliaryShapes = auxiliaryShapes;
		PlotKind = plotKind;
		PrimaryIndex = primaryIndex;
		Lines = lines;
	}

	public ImmutableArray<IPlotAuxiliaryShape> AuxiliaryShapes { get; }
	public ImmutableArray<GanttVectorLine> Lines { get; }
	public PlotKind PlotKind { get; }
	public int PrimaryIndex { get; }
}

/*
 * Gives covariant, strongly typed access to the vector and the render call, hiding the non-generic
 * interface's members of the same name.
 */
using Dratanor.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IPlotVectorControl<out TVector> : IPlotVectorControl where TVector : IPlotVector
{
	new TVector PlotVector { get; }

	new IEnumerable<IRenderArtifact> Render(
		PlotRenderingPackage plotPackage,
		PlotVectorArrangePackage arrangeData
	);
}

namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;

/// <summary>
/// IArrangablePlotVectorControl is an interface for a <see cref="IPlotVectorControl"/>
/// that uses the two-pass arrange lifecycle (<see cref="IPlotVectorControl.Measure"/> 
/// then <see cref="IArrangablePlotVectorControl{TVector}.Arrange"/>).
/// </summary>
/// <remarks>
/// <para>
/// Implementations receive the <see cref="PlotVectorArrangePackage"/> computed during the
/// Measure pass and return a new <see cref="PlotVectorArrangePackage"/> with all set bounds
/// and positioned elements.
/// </para>
/// <para>
/// The plot package propagates iteratively: each vector control's output package is
/// passed as input to the next vector control, accumulating positioned plot data
/// before the plot-level elements (axes, labels) are arranged.
/// </para>
/// </remarks>
public interface IArrangablePlotVectorControl<TVector> : IPlotVectorControl
    where TVector : IPlotVector
{
    /// <summary>
    /// Arranges this vector control by positioning its set bounds within the available
    /// space and returning a new <see cref="PlotVectorArrangePackage"/> with all set
    /// bounds and positioned elements finalized.
    /// </summary>
    /// <param name="plotPackage">
    /// The <see cref="PlotArrangePackage"/> produced during the Measure pass, used as
    /// the baseline for all position computations. This package contains the measured
    /// sizes of all plot elements as provided by the respective implementations.
    /// </param>
    /// <param name="vectorPackage">
    /// The <see cref="PlotVectorArrangePackage"/> produced by the preceding passes of the
    /// owning vector container. The vector control must compute all of its set bounds
    /// relative to the pane and position assigned here.
    /// </param>
    /// <returns>
    /// A new <see cref="PlotVectorArrangePackage"/> with all set bounds assigned and
    /// all rendered elements positioned, ready to be passed as input to the next vector
    /// control in the iteration.
    /// </returns>
    PlotVectorArrangePackage Arrange(
            PlotArrangePackage plotPackage,
            PlotVectorArrangePackage vectorPackage
        );
}

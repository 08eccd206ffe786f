namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;

/// <summary>
/// ICategoricalArrangablePlotVectorControl describes a vector control of a categorical plot
/// with the capabilities needed during the plot-level arrange and render passes.
/// </summary>
/// <remarks>
/// <para>
/// Auxiliary spacing is the total extra space occupied by <see cref="Dratanor.Oak.Core.SyntaxStructure.IPlotSyntaxAnnotation"/>
/// elements — such as error bars, best case/worst case lines, trend lines, and break indicators —
/// that extend outside the plot area. The parent plot control must accumulate auxiliary
/// spacing from all vectors to correctly determine the overall plot bounds and must pass
/// the accumulated spacing into each vector control during Arrange so that axes are
/// extended to prevent auxiliaries from overlapping the pane border or other plot elements.
/// </para>
/// <para>
/// Categorical identity is the <see cref="ICategoricalPlotVector"/> that the vector control
/// is rendering, which is needed by the plot control during axis computation
/// to know which model to associate with the generated axis map elements.
/// </para>
/// </remarks>
public interface ICategoricalArrangablePlotVectorControl : IPlotVectorControl
{
    /// <summary>
    /// Calculates the auxiliary spacing required by this vector control's annotations.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Claimed spacing belongs to this control only, while the independent max 
    /// values remain shared across the provided axis definitions.
    /// </para>
    /// </remarks>
    /// <param name="primaryAxis">The primary value axis of the vector.</param>
    /// <returns>
    /// An <see cref="AuxiliarySpacing"/> representing how much extra space the
    /// auxiliaries require on each edge of the plot area.
    /// </returns>
    AuxiliarySpacing CalculateAuxiliarySpacing(IValueAxis primaryAxis);

    /// <summary>
    /// The categorical plot vector this vector control is rendering. Used by the plot control
    /// to associate the generated axis map elements with the model that defines the axis.
    /// </summary>
    ICategoricalPlotVector CategoricalPlotVector { get; }

    /// <summary>
    /// Arranges this vector control and returns a new <see cref="PlotVectorArrangePackage"/>
    /// with its set bounds and positioned elements.
    /// </summary>
    PlotVectorArrangePackage Arrange(
            PlotArrangePackage plotPackage,
            PlotVectorArrangePackage vectorPackage
        );

    /// <summary>
    /// Calculates the value-space or pixel length available for this vector on the primary axis
    /// from the calculation pane and axis bounds.
    /// </summary>
    double CalculateAvailableSpace(IMatrixInfoProvider info);

    /// <summary>
    /// Calculates the axis break for this vector from its pane resolution, 
    /// clipping mode, and local data extrema.
    /// </summary>
    AxisBreak? CalculateAxisBreak(
            double resolution,
            IMatrixInfoProvider info,
            double dataMinValue,
            double dataMaxValue
        );

    /// <summary>
    /// Calculates this vector's contribution to the shared axis ranges
    /// as a lower bound and an upper bound.
    /// </summary>
    (double minValue, double maxValue) CalculateMinMax();
}

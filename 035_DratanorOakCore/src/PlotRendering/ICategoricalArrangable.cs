/*
 * Describes a categorical plot element that can be arranged along an axis. It reports the
 * element's own min and max values, its available space, its auxiliary spacing relative to the
 * primary axis, and an optional axis break. The axis break is computed from a resolution and the
 * data's min and max.
 */
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

public interface ICategoricalArrangable
{
	ICategoricalPlotVector CategoricalPlotVector { get; }

	AuxiliarySpacing CalculateAuxiliarySpacing(IValueAxis primaryAxis);

	double CalculateAvailableSpace(IMatrixInfoProvider info);

	AxisBreak? CalculateAxisBreak(
		double resolution,
		IMatrixInfoProvider info,
		double dataMinValue,
		double dataMaxValue
	);

	(double minValue, double maxValue) CalculateMinMax();
}

/*
 * Computes auxiliary spacing, named as height, for a horizontal vector against a value axis.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Data.Infrastructure;

public interface IAuxiliaryProviderHorizontal
{
    AuxiliarySpacing CalculateAuxiliaryHeight(
        PlotVectorHorizontal vector,
        IValueAxis axis
        );
}

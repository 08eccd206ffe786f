/*
 * Computes auxiliary spacing, named as width, for a vertical vector against a value axis.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;

public interface IAuxiliaryProviderVertical
{
    AuxiliarySpacing CalculateAuxiliaryWidth(
        PlotVectorVertical vector,
        IValueAxis axis
        );
}

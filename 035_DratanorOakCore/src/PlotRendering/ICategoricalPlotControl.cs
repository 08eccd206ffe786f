/*
 * Plot control exposing its categorical arrangeable vector controls as an enumerable.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using System.Collections.Generic;
using Dratanor.Oak.Core.DocumentModel;

public interface ICategoricalPlotControl : IPlotControl
{
    IEnumerable<ICategoricalArrangablePlotVectorControl> Vectors { get; }
}

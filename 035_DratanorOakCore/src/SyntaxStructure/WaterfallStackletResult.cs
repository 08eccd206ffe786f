/*
 * Pairs a chart data point with the analyzed data of its stacklet.
 */
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record WaterfallStackletResult(ChartDataPoint DataPoint, WaterfallStackletData StackletData);

/*
 * Holds the value axis definition for a radar plot space and throws ArgumentNullException when
 * that definition is null.
 */
using System;

namespace Dratanor.Oak.Core.PlotRendering.Spaces
{
    public sealed class RadarSpaceDefinition : IPlotSpaceDefinition
    {
        public RadarSpaceDefinition(IValueAxisDefinition valueAxis)
        {
            ValueAxis = valueAxis ?? throw new ArgumentNullException(nameof(valueAxis));
        }

        public IValueAxisDefinition ValueAxis { get; }
    }
}

/*
 * A pipeline step that sets a static line thickness for one customization target on plot
 * definitions that support static styling. Every other definition is returned unchanged.
 */
using Dratanor.Foundation;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using System;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    public sealed class SetSeriesLineThicknessProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {
        public SetSeriesLineThicknessProcess(double thickness, IStaticCustomizationTarget target)
        {
            _thickness = thickness;
            _target = target ?? throw new ArgumentNullException(nameof(target));
        }

        private readonly double _thickness;
        private readonly IStaticCustomizationTarget _target;

        /// <summary>
        /// For a styled plot, the thickness is wrapped in a customization for the target and passed
        /// to LineThickness.Push. A new style is built from that value, and then a new plot
        /// definition with that style is returned.
        /// </summary>
        public IPlotDefinition Resolve(IPlotDefinition input)
        {
            if (!(input is IStaticStylePlotDefinition plot))
                return input;

            return new StaticCustomization<double>(_target, _thickness)
                .Pipe(plot.Style.LineThickness.Push)
                .Pipe(plot.Style.WithLineThickness)
                .Pipe(plot.WithStyle);
        }
    }
}

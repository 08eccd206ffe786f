using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// Process for setting the corner radius.
    /// </summary>
    public sealed class SetCornerRadiusProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {
        private readonly Thickness _cornerRadius;
        private readonly IStaticCustomizationTarget _target;

        /// <summary>
        /// Constructs a new instance of the SetCornerRadiusProcess
        /// </summary>
        /// <param name="cornerRadius">The corner radius.</param>
        /// <param name="target">The target.</param>
        public SetCornerRadiusProcess(Thickness cornerRadius, IStaticCustomizationTarget target)
        {
            _cornerRadius = cornerRadius;
            // The target is stored without a null check, unlike the other label processes.
            _target = target;
        }

        /// <summary>
        /// Returns a new plotDefinition with the incoming corner radius. 
        /// </summary>
        /// <param name="input">PlotDefinition to resolve</param>
        /// <returns>Returns a new plotDefinition with the incoming corner radius.</returns>
        public IPlotDefinition Resolve(IPlotDefinition input)
        {
            // Only static-style definitions carry a corner radius; all others are returned
            // unchanged.
            return input switch
            {
                IStaticStylePlotDefinition plotDefinition =>
                    plotDefinition
                        .Style
                        .CornerRadius
                        .Push(new StaticCustomization<Thickness>(_target, _cornerRadius))
                        .Pipe(plotDefinition.Style.WithCornerRadius)
                        .Pipe(plotDefinition.WithStyle),
                _ => input
            };
        }
    }
}

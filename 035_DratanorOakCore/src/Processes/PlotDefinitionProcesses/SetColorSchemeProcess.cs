/*
 * Applies a color scheme pointer to a plot definition by setting its color key. For plot
 * definitions with a static style, it then prunes the style's fill color with an all-series target
 * and writes the pruned fill color back through the style and the definition.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// SetColorSchemeProcess
    /// </summary>
    public sealed class SetColorSchemeProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {
        private readonly IColorSchemePointer _colorScheme;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="colorScheme">Color Scheme</param>
        public SetColorSchemeProcess(IColorSchemePointer colorScheme)
        {
            // A null pointer fails here at construction, so Resolve can use the field without
            // checking it.
            _colorScheme = colorScheme ?? throw new ArgumentNullException(nameof(colorScheme));
        }

        /// <summary>
        /// Resolve
        /// </summary>
        /// <param name="input">PlotDefinition</param>
        /// <returns>PlotDefinition</returns>
        public IPlotDefinition Resolve(IPlotDefinition input)
        {
            // The color key is set on every input, including those with no static style, before
            // the switch. The switch then tests the updated definition, so the new key carries
            // into the style branch.
            input = input.WithColorKey(_colorScheme);

            // Only IStaticStylePlotDefinition inputs have their fill color pruned. Every other
            // kind is returned with only the color key changed.
            return input switch
            {
                IStaticStylePlotDefinition staticStylePlotDefinition =>
                    staticStylePlotDefinition
                        .Style
                        .FillColor
                        .Prune(new AllSeriesCustomizationTarget())
                        .Pipe(staticStylePlotDefinition.Style.WithFillColor)
                        .Pipe(staticStylePlotDefinition.WithStyle),
                _ => input
            };
        }
    }
}

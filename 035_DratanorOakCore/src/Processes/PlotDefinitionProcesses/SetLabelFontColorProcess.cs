/*
 * Sets the label font color for a customization target on plot definitions that have a static
 * style. The color pointer is wrapped in an ActualFontColorValue and pushed onto the style's
 * existing font color customizations.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// SetLabelFontColorProcess
    /// </summary>
    public sealed class SetLabelFontColorProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {
        private readonly IColorPointer _color;
        private readonly IStaticCustomizationTarget _target;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="color">Color Pointer.</param>
        /// <param name="target">Target.</param>
        public SetLabelFontColorProcess(IColorPointer color, IStaticCustomizationTarget target)
        {
            // A null color or target fails at construction rather than during Resolve.
            _color = color
                ?? throw new ArgumentNullException(nameof(color));
            _target = target
                ?? throw new ArgumentNullException(nameof(target));
        }

        public IPlotDefinition Resolve(IPlotDefinition input)
        {
            // Plot definitions without a static style are returned as they came in.
            if (input is not IStaticStylePlotDefinition staticLabel) return input;

            // The push builds on the current FontColor value. The result is set on the style with
            // WithFontColor, and the style is set on the definition with WithStyle.
            return staticLabel.WithStyle(staticLabel.Style.WithFontColor(staticLabel.Style.FontColor.Push(_target, new ActualFontColorValue(_color))));
        }
    }
}

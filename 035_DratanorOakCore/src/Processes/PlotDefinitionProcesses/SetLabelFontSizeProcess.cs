using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// Defines a font size for label text.
    /// </summary>
    public sealed class SetLabelFontSizeProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {
        private readonly Double _size;
        private readonly IStaticCustomizationTarget _target;

        /// <summary>
        /// Constructs a new instance of SetLabelFontSizeProcess.
        /// </summary>
        /// <param name="size">The font size.</param>
        /// <param name="target">The target used to set the font size.</param>
        public SetLabelFontSizeProcess(double size, IStaticCustomizationTarget target)
        {
            // The size is stored without a range check, so zero or negative values are accepted.
            _size = size;
            // A null target throws at construction.
            _target = target
                ?? throw new ArgumentNullException(nameof(target));
        }

        public IPlotDefinition Resolve(IPlotDefinition input)
        {
            // Definitions without static styling pass through unchanged.
            if (input is not IStaticStylePlotDefinition staticLabel) return input;

            return staticLabel.WithStyle(staticLabel.Style.WithFontSize(staticLabel.Style.FontSize.Push(_target, new ActualFontSizeValue(_size))));
        }
    }
}

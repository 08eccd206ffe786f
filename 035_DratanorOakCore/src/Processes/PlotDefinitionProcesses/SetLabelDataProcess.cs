using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// SetLabelDataProcess
    /// </summary>
    public sealed class SetLabelDataProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">Sets the text content and optionally customizes label style.</param>
        /// <param name="target">Target</param>
        public SetLabelDataProcess(
            TextContentSetOperation data,
            IStaticCustomizationTarget target)
        {
            // Data is stored without a null check; a null shows up only when it is read at resolve
            // time.
            Data = data;
            Target = target
                ?? throw new ArgumentNullException(nameof(target));
        }

        /// <summary>
        /// Gets the text string.
        /// </summary>
        public TextContentSetOperation Data { get; }

        /// <summary>
        /// Gets the target.
        /// </summary>
        public IStaticCustomizationTarget Target { get; }

        /// <summary>
        /// The text is pushed first and the text style applied after, onto the style that already
        /// holds the new text.
        /// </summary>
        private StaticPlotStyle ResolveStyle(StaticPlotStyle style)
        {
            //Label data (Text)
            return style
                .WithLabelData(style.LabelData.Push(Target, Data.Content))
                .Pipe(x => x.ApplyDataTextStyle(Target, Data.TextStyleSetMode));
        }

        /// <summary>
        /// Returns a new plotDefinition
        /// </summary>
        /// <param name="input">Input plotDefinition.</param>
        /// <returns>Returns a new plotDefinition</returns>
        public IPlotDefinition Resolve(IPlotDefinition input)
        {
            // Only static-style definitions hold label data; others come back unchanged.
            if (input is not IStaticStylePlotDefinition plotDefinition)
                return input;

            return plotDefinition
                .Style
                .Pipe(ResolveStyle)
                .Pipe(plotDefinition.WithStyle);
        }

    }
}

/*
 * Builds a plot selection that picks the clipping line of one value axis on one plot.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.Selection
{
    public sealed class SelectClippingLineProcess : IProcess<PlotSelectionResult, PlotSelection>
    {
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly ValueAxisKey _valueAxisKey;

        public SelectClippingLineProcess(PlotDefinitionKey plotDefinitionKey, ValueAxisKey valueAxisKey)
        {
            _plotDefinitionKey = plotDefinitionKey;
            _valueAxisKey = valueAxisKey;
        }

        /// <summary>
        /// The input is never read, so every call gives the same selection, built only from the two
        /// keys passed to the constructor.
        /// </summary>
        public PlotSelection Resolve(PlotSelectionResult input)
        {
            return PlotSelection.Create(
                _plotDefinitionKey,
                new ClippingLineSelection(_valueAxisKey)
                );
        }
    }
}

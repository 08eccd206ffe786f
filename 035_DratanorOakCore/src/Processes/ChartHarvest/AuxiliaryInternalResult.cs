/*
 * Immutable record that ties one plot auxiliary to its plot annotation and vector dimension index;
 * AuxiliaryHarvester.ToResults gathers these from its harvests.
 */
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    internal class AuxiliaryInternalResult
    {
        /// <summary>
        /// Arguments are stored as given, with no null checks.
        /// </summary>
        public AuxiliaryInternalResult(
            IPlotSyntaxAnnotation plotSyntaxAnnotation,
            int vectorDimensionIndex,
            IPlotAuxiliary auxiliary)
        {
            Auxiliary = auxiliary;
            PlotSyntaxAnnotation = plotSyntaxAnnotation;
            VectorDimensionIndex = vectorDimensionIndex;
        }

        public IPlotAuxiliary Auxiliary { get; }
        public IPlotSyntaxAnnotation PlotSyntaxAnnotation { get; }
        public int VectorDimensionIndex { get; }
    }
}

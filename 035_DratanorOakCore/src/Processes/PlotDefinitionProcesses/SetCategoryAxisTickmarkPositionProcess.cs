using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Enums;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// Sets the position for category axis tickmarks.
    /// </summary>
    public sealed class SetCategoryAxisTickmarkPositionProcess : IProcess<IPlotDefinitionWithCategoryAxis, IPlotDefinitionWithCategoryAxis>
    {
        private readonly TickmarkPosition _tickmarkPosition;

        /// <summary>
        /// Constructs a new instance of the SetCategoryAxisTickmarkPositionProcess.
        /// </summary>
        /// <param name="tickmarkPosition">The tickmark position to set.</param>
        public SetCategoryAxisTickmarkPositionProcess(TickmarkPosition tickmarkPosition)
        {
            // Stored as given; there is no validation of the enum value.
            _tickmarkPosition = tickmarkPosition;
        }

        /// <summary>
        /// Returns the input plot definition with the modified value.
        /// </summary>
        /// <param name="input">The input plot definition.</param>
        /// <returns>The modified plot definition.</returns>
        public IPlotDefinitionWithCategoryAxis Resolve(IPlotDefinitionWithCategoryAxis input)
        {
            // The axis is rebuilt with the new tick position and then put back into the same
            // definition, so every other axis setting carries over.
            return input
                .CategoryAxis
                .WithTickmarkPosition(_tickmarkPosition)
                .Pipe(input.WithCategoryAxis);
        }
    }
}

using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes
{
    /// <summary>
    /// Defines the results of a plot definition process.
    /// </summary>
    public interface IStackedPlotDefinitionResult : IPlotDefinitionResult
    {
        /// <summary>Gets the first point category key chronologically.</summary>
        /// <remarks>
        /// This may be <c>null</c> in the case of single-point plots, but should <em>never</em>
        /// be so otherwise.
        /// </remarks>
        /// <value>The point category key.</value>
        StructureDimensionKey? FirstCategory { get; }

        /// <summary>Gets the last point category key chronologically.</summary>
        /// <remarks>
        /// This may be <c>null</c> in the case of single-point plots, but should <em>never</em>
        /// be so otherwise.
        /// </remarks>
        /// <value>The point category key.</value>
        StructureDimensionKey? LastCategory { get; }
    }
}

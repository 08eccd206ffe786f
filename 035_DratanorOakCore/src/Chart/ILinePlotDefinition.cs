namespace Dratanor.Oak.Core.Chart
{
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Resources;
    using Dratanor.Oak.Core.Resources.ResourceItems;

    /// <summary>
    /// An interface that defines a line plot definition that can have smooth lines applied
    /// </summary>
    /// <seealso cref="Dratanor.Oak.Core.Chart.IPlotDefinition" />
    /// <seealso cref="Dratanor.Data.Infrastructure.IDataEquatable{IPlotDefinition}" />
    /// <seealso cref="Dratanor.Oak.Core.Modification.IModifiableObject" />
    /// <seealso cref="Dratanor.Oak.Core.Modification.IResourceDependant" />
    public interface ILinePlotDefinition : IPlotDefinition,
        IModifiableObject,
        IResourceDependant,
        Dratanor.Data.Infrastructure.IDataEquatable<IPlotDefinition>
    {
        /// <summary>
        /// Gets a value indicating whether to use smooth lines.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the plot should use smooth lines; otherwise, <c>false</c>.
        /// </value>
        bool UseSmoothLines { get; }

        /// <summary>
        /// Defines a way to create a new line plot definition with a specified smooth line boolean setting.
        /// </summary>
        /// <param name="useSmoothLines">if set to <c>true</c> [use smooth lines].</param>
        /// <returns>A modified line plot definition.</returns>
        ILinePlotDefinition WithUseSmoothLines(bool useSmoothLines);
    }
}

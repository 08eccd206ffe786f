/*
 * Plot definition that carries a label placement; the placement is replaced through
 * WithLabelPlacement, which returns a definition instead of setting a property.
 */
namespace Dratanor.Oak.Core.Chart
{
    using Dratanor.Data.Infrastructure;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Plotting;
    using Dratanor.Oak.Core.Resources;
    using Dratanor.Oak.Core.Resources.ResourceItems;

    public interface ILabelPlotDefinition : IPlotDefinition,
        IModifiableObject,
        IResourceDependant,
        IDataEquatable<IPlotDefinition>
    {
        ILabelPlacement LabelPlacement { get; }

        ILabelPlotDefinition WithLabelPlacement(ILabelPlacement labelPlacement);
    }
}

/*
 * A line combines the base object features with effect, rotation, default properties, line format
 * and line reset. It adds a connector format and a line definition whose changes raise a plain
 * event.
 */
using Dratanor.Events;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ILine : IObject, IFeatureBounds, IFeatureFlip, IFeatureZOrder, IFeatureEffect, IFeatureRotation, IDefaultProperties, IFeatureLine, IFeatureResetLine
    {
        ConnectorFormat ConnectorFormat { get; }
        ILineDefinition LineDefinition { get; }
        IEvent<ILine, System.EventArgs> LineDefinitionChanged { get; }
    }
}

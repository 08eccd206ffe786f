/*
 * Exposes the current shape definition and a change event with plain EventArgs, so handlers must
 * reread ShapeDefinition to see the new value.
 */
using System;
using Dratanor.Events;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureShapeDefinition
    {
        IShapeDefinition ShapeDefinition { get; }
        IEvent<IFeatureShapeDefinition, EventArgs> ShapeDefinitionChanged { get; }
    }
}

/*
 * Describes one object on a slide: its native shape, bounding box, geometry, transform, z-order
 * and selection state. Events are raised when its bounds or its z-order change.
 */
using Dratanor.Events;
using Dratanor.PowerPoint.Augmentation;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    public interface ISlideObject
    {
        Rect BoundingBox { get; }
        Geometry Geometry { get; }
        ObjectSelectionState SelectionState { get; }
        IObject Shape { get; }
        Matrix Transform { get; }
        int ZOrder { get; }

        IEvent<ISlideObject, System.EventArgs> BoundsChanged { get; }

        IEvent<ISlideObject, System.EventArgs> ZOrderChanged { get; }
    }
}

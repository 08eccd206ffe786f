/*
 * Describes a slide layout: background shapes, guides, size, owning slide master and shapes, with
 * Name and MatchingName the only settable members.
 */
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ICustomLayout
    {
        IShapeRange Background { get; }
        IGuideCollection Guides { get; }
        float Height { get; }
        string MatchingName { get; set; }
        string Name { get; set; }
        IObjectCollection Shapes { get; }
        ISlideMaster SlideMaster { get; }
        float Width { get; }
    }
}

/*
 * Describes a custom slide layout as a shape parent: background shapes, design, guides, shapes,
 * size, and editable Name and MatchingName strings.
 */
namespace Dratanor.PowerPoint {
    public interface ICustomLayout : IShapeParent {
        IShapeRange Background { get; }

        IDesign Design { get; }

        IGuideCollection Guides { get; }

        float Height { get; }

        string MatchingName { get; set; }

        string Name { get; set; }

        IShapeCollection Shapes { get; }
        float Width { get; }
    }
}

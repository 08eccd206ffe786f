using Dratanor.Office;
using System;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// Represents a collection of all the <see cref="IShape"/> objects on a slide.
    /// </summary>
    public interface IShapeCollection : IOfficeCollection<IShape>
    {
        /// <summary>
        /// Slide or layout that owns these shapes.
        /// </summary>
        IShapeParent Parent { get; }

        /// <summary>
        /// Creates a new straight connector shape that extends from position 
        /// (<paramref name="startX"/>, <paramref name="startY"/>) 
        /// to position
        /// (<paramref name="endX"/>, <paramref name="endY"/>).
        /// </summary>
        IShape AddLine(float startX, float startY, float endX, float endY);

        /// <summary>
        /// Creates a shape with fill defined by an external file.
        /// </summary>
        IShape AddPicture(string fileName, float left, float top, float width, float height);

        /// <summary>
        /// Creates a new AutoShape of the given <paramref name="type"/>
        /// at the specified position and size.
        /// </summary>
        IShape AddShape(AutoShapeType type, float left, float top, float width, float height);

        /// <summary>
        /// Creates a caption text box.
        /// </summary>
        IShape AddTextBox(float left, float top, float width, float height);

        /// <summary>
        /// Creates a freeform drawing.
        /// </summary>
        IDisposable BuildFreeForm(float x, float y);

        /// <summary>
        /// Pastes a shape from the Clipboard into a presentation.
        /// </summary>
        void Paste();


        /// <summary>
        /// Returns a shape range containing all of the shapes of this collection.
        /// </summary>
        IShapeRange Range();

        /// <summary>
        /// Returns a shape range containing the specified indices of shapes of this collection.
        /// </summary>
        IShapeRange Range(object indices);
    }
}

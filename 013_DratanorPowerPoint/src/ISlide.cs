using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// Represents a slide in a presentation.
    /// </summary>
    public interface ISlide : IShapeParent
    {
        /// <summary>
        /// Background shapes of the slide as a range, which should be disposed after use.
        /// </summary>
        IShapeRange Background { get; }
        BackgroundStyleIndex BackgroundStyle { get; set; }
        ICustomLayout CustomLayout { get; }

        /// <summary>
        /// Id stays the same when the slide moves, unlike SlideIndex.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// The name of the slide.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Represents all of the shapes on the slide.
        /// </summary>
        IShapeCollection Shapes { get; }

        /// <summary>
        /// The position of the slide within the presentation.
        /// </summary>
        int SlideIndex { get; }

        /// <summary>
        /// Represents the tags for the specified slide.
        /// </summary>
        ITagCollection Tags { get; }

        /// <summary>
        /// Deletes a slide object.
        /// </summary>
        void Delete();


        /// <summary>
        /// Copies the slide and returns the copy as a slide range, which should be disposed after
        /// use.
        /// </summary>
        ISlideRange Duplicate();

        /// <summary>
        /// Exports the slide as a graphic to a file.
        /// </summary>
        void Export(string fileName, string filterName);

        /// <summary>
        /// Moves a slide.
        /// </summary>
        void MoveTo(int toPos);


        /// <summary>
        /// Selects a slide and displays it in the active window.
        /// </summary>
        void Select();
    }
}

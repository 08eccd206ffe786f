using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// A collection of all the <see cref="ISlide"/> objects in the specified
    /// presentation or section. Each <see cref="ISlide"/> object represents an individual
    /// slide in a slide show.
    /// </summary>
    public interface ISlideCollection : IOfficeCollection<ISlide>
    {
        /// <summary>
        /// Adds a new slide to the PowerPoint Presentation.
        /// </summary>
        ISlide AddSlide(int index, ICustomLayout layout);

        /// <summary>
        /// Inserts slides from a file into the specified
        /// presentation after the specified slide.
        /// </summary>
        int InsertFromFile(string fileName, int index, int slideStart, int slideEnd);
    }
}

using System;
using System.Collections.Generic;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    /// <summary>
    /// Deletes slide objects.
    /// </summary>
    public sealed class DeleteShapesHistoryCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteShapesHistoryCommand"/> class.
        /// </summary>
        /// <param name="slide">The slide.</param>
        /// <param name="shapes">The shapes.</param>
        /// <exception cref="System.ArgumentNullException">
        /// slide
        /// or
        /// shapes
        /// </exception>
        public DeleteShapesHistoryCommand(ISlide slide, IEnumerable<IObject> shapes)
        {
            // Both arguments are required. An empty shape sequence is still accepted.
            Slide = slide ?? throw new ArgumentNullException(nameof(slide));
            Shapes = shapes ?? throw new ArgumentNullException(nameof(shapes));
        }

        /// <summary>
        /// Gets the shapes.
        /// </summary>
        /// <value>
        /// The shapes.
        /// </value>
        public IEnumerable<IObject> Shapes { get; }

        /// <summary>
        /// Gets the slide.
        /// </summary>
        /// <value>
        /// The slide.
        /// </value>
        public ISlide Slide { get; }
    }
}

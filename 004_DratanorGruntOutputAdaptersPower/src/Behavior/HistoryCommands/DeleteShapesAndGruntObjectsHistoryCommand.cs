using System;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    /// <summary>
    /// Slide is optional, because page objects can be deleted even when no slide holds shapes to
    /// remove. Shapes and page objects must not be null, but either may be empty.
    /// </summary>
    public sealed class DeleteShapesAndGruntObjectsHistoryCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteShapesAndGruntObjectsHistoryCommand"/> class.
        /// </summary>
        /// <param name="slide">The slide.</param>
        /// <param name="shapes">The shapes.</param>
        /// <param name="pageObjects">The page objects.</param>
        /// <exception cref="System.ArgumentNullException">
        /// shapes
        /// or
        /// pageObjects
        /// </exception>
        public DeleteShapesAndGruntObjectsHistoryCommand(
            Maybe<ISlide> slide,
            IEnumerable<IObject> shapes,
            IEnumerable<PageObjectKey> pageObjects)
        {
            // Slide is not null-checked, because Maybe carries the absent case itself.
            Slide = slide;
            Shapes = shapes ?? throw new ArgumentNullException(nameof(shapes));
            PageObjects = pageObjects ?? throw new ArgumentNullException(nameof(pageObjects));
        }

        /// <summary>
        /// Gets the page objects.
        /// </summary>
        /// <value>
        /// The page objects.
        /// </value>
        public IEnumerable<PageObjectKey> PageObjects { get; }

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
        public Maybe<ISlide> Slide { get; }
    }
}

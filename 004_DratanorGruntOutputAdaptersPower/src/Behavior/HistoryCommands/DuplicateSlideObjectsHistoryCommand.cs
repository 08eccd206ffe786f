using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Controls;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    /// <summary>
    /// Input may mix native shapes and page objects. Each kind is duplicated separately by the
    /// handler.
    /// </summary>
    public sealed class DuplicateSlideObjectsHistoryCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateSlideObjectsHistoryCommand"/> class.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="documentWindow">The document window.</param>
        /// <param name="project">The project.</param>
        /// <exception cref="System.ArgumentNullException">
        /// documentWindow
        /// or
        /// project
        /// </exception>
        public DuplicateSlideObjectsHistoryCommand(
            ImmutableArray<IBoundsRepresentation> input,
            IDocumentWindow documentWindow,
            Project project)
        {
            Input = input;
            DocumentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            Project = project ?? throw new ArgumentNullException(nameof(project));
        }

        public IDocumentWindow DocumentWindow { get; }

        public ImmutableArray<IBoundsRepresentation> Input { get; }

        public Project Project { get; }
    }
}

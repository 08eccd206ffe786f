using System;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Handles the <see cref="SelectPageObjectCommand"/> command.
    /// </summary>
    [TrackMetric("f5cd4384-4d3e-4942-acad-5c94e60827b8")]
    [VisualizeProgress]
    public sealed class SelectPageObjectCommandHandler : ICommandHandler<SelectPageObjectCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectPageObjectCommandHandler"/> class.
        /// </summary>
        /// <param name="documentWindow">The document window to execute selections on. Cannot be null.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="documentWindow"/> is null.</exception>
        public SelectPageObjectCommandHandler(IDocumentWindow documentWindow)
        {
            // Null is rejected here so Execute can read the window without checking.
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        /// <summary>
        /// Executes a process handling the <see cref="SelectPageObjectCommand" /> command using the <see cref="ICommandContext" />.
        /// </summary>
        /// <param name="command">The command. Never null.</param>
        /// <param name="ctx">The context. Never null.</param>
        public void Execute(SelectPageObjectCommand command, ICommandContext ctx)
        {
            // Only shape selections in the editor are cleared first; any other kind of current
            // selection is left for the selection process to replace.
            if (_documentWindow.Selection is IMultipleShapesSelection || _documentWindow.Selection is ISingleShapeSelection)
            {
                _documentWindow.Unselect();
            }

            // The selection is built from the command's page object alone, so the process receives
            // exactly one object to select.
            var selection = PageObjectSelectionFactory.Create(command.PageObject);
            // Runs through the context so the process executes under the command's progress
            // display and metric tracking rather than directly on the window.
            ctx.Run(new SelectOnlyPageObjectProcess(selection));
        }
    }
}

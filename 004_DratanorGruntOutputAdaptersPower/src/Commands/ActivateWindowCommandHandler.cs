/*
 * Handles the command that brings the host application's window for the bound document to the
 * foreground, using the one document window injected at construction.
 */
#region Using Directives

using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Commands;
using Dratanor.PowerPoint.Augmentation;

#endregion

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    public sealed class ActivateWindowCommandHandler :
        ICommandHandler<ActivateWindowCommand, ICommandContext>
    {
        #region Fields

        private readonly IDocumentWindow _documentWindow;

        #endregion

        #region Constructors

        public ActivateWindowCommandHandler(
            IDocumentWindow documentWindow)
        {
            this._documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        #endregion

        #region Methods

        public void Execute(ActivateWindowCommand command, ICommandContext ctx)
        {
            // When the document window has no application window, the null-conditional call skips
            // activation silently rather than throwing.
            this._documentWindow.ApplicationWindow?.Activate();
        }

        #endregion
    }
}

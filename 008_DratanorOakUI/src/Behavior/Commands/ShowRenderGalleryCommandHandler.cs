/*
 * Floats a gallery window over the project pipeline when the command runs. The handler keeps the
 * pipeline and UI handler given at construction. It passes the UI operation a factory that builds
 * a gallery from the stored pipeline, so each operation's gallery is created only when that
 * factory is called.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The developer tab's "Show renders": floats the render gallery (004's TestRenderGallery) over
    /// the window's project, listing the render test packages "Save render" wrote.
    /// </summary>
    public sealed class ShowRenderGalleryCommandHandler : ICommandHandler<ShowRenderGalleryCommand, ICommandContext>
    {
        private readonly IProjectPipeline _projectPipeline;
        private readonly IUIHandler _uiHandler;

        public ShowRenderGalleryCommandHandler(IProjectPipeline projectPipeline, IUIHandler uIHandler)
        {
            _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(ShowRenderGalleryCommand command, ICommandContext ctx)
        {
            // This is a floating window rather than a dialog. It is placed at the mouse and starts
            // unpinned instead of not pinnable; the string names the content for the UI handler.
            _uiHandler.Execute(new UIFloatingOperation(FloatingContextKind.FloatingWindow, FloatingEditorPositionContext.MousePositionInstance, PinnableState.Unpinned,
                () => new TestRenderGallery(_projectPipeline), "TestRenderGallery"));
        }
    }
}

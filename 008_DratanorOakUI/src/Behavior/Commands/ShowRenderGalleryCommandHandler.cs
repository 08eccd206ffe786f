using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The developer tab's "Show renders". The render gallery (004's TestRenderGallery) stays out
    /// of the build, as the render-test generator it lists is in no file, so the command is served
    /// and does nothing: the ribbon bakes every button's command when a window opens.
    /// </summary>
    public sealed class ShowRenderGalleryCommandHandler : ICommandHandler<ShowRenderGalleryCommand, ICommandContext>
    {
        public void Execute(ShowRenderGalleryCommand command, ICommandContext ctx)
        {
        }
    }
}

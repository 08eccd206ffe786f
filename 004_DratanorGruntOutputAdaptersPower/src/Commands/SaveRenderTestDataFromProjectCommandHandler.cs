using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// The developer tab's "Save render". The render test data it would save (the render-test
    /// generator's packages of a project and its rendered image, which the left-out
    /// TestRenderGallery reads) is in no file, so the command is served and does nothing: the
    /// ribbon bakes every button's command when a window opens.
    /// </summary>
    public sealed class SaveRenderTestDataFromProjectCommandHandler : ICommandHandler<SaveRenderTestDataFromProjectCommand, ICommandContext>
    {
        public void Execute(SaveRenderTestDataFromProjectCommand command, ICommandContext ctx)
        {
        }
    }
}

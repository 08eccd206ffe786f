using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    // The blueprints' marker commands open the feedback form as the ribbon factories' StartFeedbackCommand does, each
    // with its kind of feedback. (DependencyFactory.2.cs holds an older copy of these handlers, which posted a screen
    // capture through a UI manager that no longer has one; it stays out of the build.)

    public class StartFeedbackFrownyCommandHandler : ICommandHandler<StartFeedbackFrownyCommand, ICommandContext>
    {
        public void Execute(StartFeedbackFrownyCommand command, ICommandContext ctx)
            => ctx.Execute(new StartFeedbackCommand(FeedbackType.Frown));
    }

    public class StartFeedbackSmileyCommandHandler : ICommandHandler<StartFeedbackSmileyCommand, ICommandContext>
    {
        public void Execute(StartFeedbackSmileyCommand command, ICommandContext ctx)
            => ctx.Execute(new StartFeedbackCommand(FeedbackType.Smile));
    }

    public class StartReportBugCommandHandler : ICommandHandler<StartReportBugCommand, ICommandContext>
    {
        public void Execute(StartReportBugCommand command, ICommandContext ctx)
            => ctx.Execute(new StartFeedbackCommand(FeedbackType.ReportBug));
    }
}

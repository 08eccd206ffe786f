/*
 * Three command handlers turn frowny, smiley and bug-report commands into feedback. Each one
 * captures the screen through the context window's UI manager and posts that bitmap with the
 * matching FeedbackType, without reading the command's contents. A type-based instance lookup
 * interface is declared alongside them.
 */
using System;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class StartFeedbackFrownyCommandHandler :
        ICommandHandler<StartFeedbackFrownyCommand, ICommandContext>
    {
        public void Execute(StartFeedbackFrownyCommand command, ICommandContext ctx)
        {
            // The capture runs before posting, so the feedback carries the screen as it was when
            // the command ran.
            var bmp = ctx.Window.UIManager.CaptureScreen();
            ctx.Window.UIManager.PostFeedback(bmp, FeedbackType.Frowny);
        }
    }

    public class StartFeedbackSmileyCommandHandler :
        ICommandHandler<StartFeedbackSmileyCommand, ICommandContext>
    {
        public void Execute(StartFeedbackSmileyCommand command, ICommandContext ctx)
        {
            var bmp = ctx.Window.UIManager.CaptureScreen();
            ctx.Window.UIManager.PostFeedback(bmp, FeedbackType.Smiley);
        }
    }

    public class StartReportBugCommandHandler :
        ICommandHandler<StartReportBugCommand, ICommandContext>
    {
        public void Execute(StartReportBugCommand command, ICommandContext ctx)
        {
            var bmp = ctx.Window.UIManager.CaptureScreen();
            ctx.Window.UIManager.PostFeedback(bmp, FeedbackType.Bug);
        }
    }

    /// <summary>
    /// Instances can be resolved either by runtime Type, which returns an object, or by generic
    /// parameter, which returns a typed result.
    /// </summary>
    public interface IDependencyFactory
    {
        object GetInstance(Type type);

        T GetInstance<T>();
    }
}

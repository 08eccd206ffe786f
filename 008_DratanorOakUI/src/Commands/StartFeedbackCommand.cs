using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Starts giving feedback of the given type (the feedback, bug report and contact support
    /// buttons bake one each).
    /// </summary>
    public sealed class StartFeedbackCommand
    {
        public StartFeedbackCommand(FeedbackType feedbackType)
        {
            FeedbackType = feedbackType;
        }

        public FeedbackType FeedbackType { get; }
    }
}

/*
 * Three feedback classes share the same selection flags, with the smiley selected and the frowney
 * and bug flags false. Each wraps a delegate in a PureAsyncCommand. They differ in what that
 * delegate returns and in whether the constructor executes the command.
 */
using Dratanor.Library.Commands;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Dratanor.Oak.UI.Design
{
    /// <summary>
    /// Feedback dialog and associated sub-widgets.
    /// </summary>
    public class FeedbackDVM
    {
        public bool IsSmileySelected { get; } = true;
        public bool IsFrowneySelected { get; }
        public bool IsBugSelected { get; }
        public ICommand SendFeedbackCommand { get; }

        public FeedbackDVM()
        {
            // Returns an already completed task, and the command is not executed here.
            SendFeedbackCommand = new PureAsyncCommand(delegate (object _)
            {
                return Task.FromResult<object>(new object());
            });
        }
    }

    /// <summary>
    /// Feedback dialog and associated sub-widgets.
    /// </summary>
    public class FeedbackDVM2
    {
        public bool IsSmileySelected { get; } = true;
        public bool IsFrowneySelected { get; }
        public bool IsBugSelected { get; }
        public bool IsDone { get; set; }
        public ICommand SendFeedbackCommand { get; }

        public FeedbackDVM2()
        {
            SendFeedbackCommand = new PureAsyncCommand(delegate (object _)
            {
                return new Task(delegate
                {
                    // A task made with new Task is never started here, and if it were started it
                    // would block forever on Sleep(-1), so it never completes.
                    System.Threading.Thread.Sleep(-1);
                });
            });
            // Executes at construction with the never-completing task.
            SendFeedbackCommand.Execute(null);
        }
    }

    public class FeedbackDVM3
    {
        public bool IsSmileySelected { get; } = true;
        public bool IsFrowneySelected { get; }
        public bool IsBugSelected { get; }
        public ICommand SendFeedbackCommand { get; }

        public FeedbackDVM3()
        {
            SendFeedbackCommand = new PureAsyncCommand(delegate (object _)
            {
                return Task.FromResult<object>(new object());
            });

            // Executes at construction, and the task it gets back is already complete.
            SendFeedbackCommand.Execute(null);
        }
    }
}

/*
 * Lists the stages of an auto-fixable idea; Unchecked, at value 0, is the default.
 */
namespace Dratanor.Oak.Core.SlideAssistant;

public enum AutoFixableIdeaState
{
    Unchecked,
    Checked,
    WaitingToRun,
    Running,
    Succeeded,
    Ignored,
    Outdated
}

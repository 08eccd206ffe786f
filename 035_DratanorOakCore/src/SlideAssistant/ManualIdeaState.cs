/*
 * States of a manually handled idea; Open, at value 0, is the default.
 */
namespace Dratanor.Oak.Core.SlideAssistant;

public enum ManualIdeaState
{
    Open,
    Fixed,
    Ignored
}

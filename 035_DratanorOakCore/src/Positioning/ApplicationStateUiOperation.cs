/*
 * Carries an optional application view and a callback that accepts application messages, bundled
 * as a UI operation whose two values are fixed at construction.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine;

namespace Dratanor.Oak.Core.Positioning;

public sealed class ApplicationStateUiOperation : IUIOperation
{
    public ApplicationStateUiOperation(Maybe<IApplicationView> applicationView, Action<IApplicationMessage> messagePipe)
    {
        ApplicationView = applicationView;
        MessagePipe = messagePipe;
    }

    public Maybe<IApplicationView> ApplicationView { get; }

    public Action<IApplicationMessage> MessagePipe { get; }
}

/*
 * Tracks the active window and raises an event when it changes. It also runs operations that
 * receive the first active window's UI handler and command container.
 */
namespace Dratanor.Oak.Core
{
    using Dratanor.Events;
    using Dratanor.Oak.Core.Behavior;
    using System;

    public interface IGlobalUIManager
    {
        IWindow ActiveWindow { get; }

        IEvent<IGlobalUIManager, Dratanor.Events.Arguments.DataEventArgs<IWindow>> ActiveWindowChanged { get; }

        void ExecuteOnFirstActiveWindow(Action<IUIHandler, IStatefulCommandHandlerContainer> operationFactory);

        void Initialize();

        void DumpNativeStructure();
    }
}

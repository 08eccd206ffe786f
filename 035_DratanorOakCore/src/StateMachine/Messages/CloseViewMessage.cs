/*
 * Closes a view only if it is the one currently shown, setting the UI's view to empty; if another
 * view or no view is shown, the state is unchanged.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using System;



namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class CloseViewMessage : IApplicationMessage
    {
        public CloseViewMessage(IApplicationView view)
        {
            View = view ?? throw new ArgumentNullException(nameof(view));
        }

        public IApplicationView View { get; }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            if (state.Ui.View.HasValue)
            {
                // Matched with Equals, so a request naming a different view is ignored.
                if (state.Ui.View.Value.Equals(View))
                {
                    state = state.WithView(Maybe<IApplicationView>.Empty);
                }
            }

            return (state, StateMachineEffect.None);
        }
    }
}

/*
 * Wraps the optional current view. Empty builds a new viewless instance on each access, and
 * IsEmpty is true just when no view is held.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Views;

namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class ApplicationUiState
{
    public static ApplicationUiState Empty => new(Maybe<IApplicationView>.Empty);

    public ApplicationUiState(Maybe<IApplicationView> view)
    {
        View = view;
    }

    public bool IsEmpty => !View.HasValue;

    public Maybe<IApplicationView> View { get; }
}

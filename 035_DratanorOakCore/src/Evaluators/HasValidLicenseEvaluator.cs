/*
 * Turns each application state change into a valid-license flag and passes on only changes. No
 * starting value is added here, so the first result waits for StateChanged to emit.
 */
using System.Reactive.Linq;
using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class HasValidLicenseEvaluator : IHasValidLicenseEvaluator
{
    private readonly IApplicationStateManager _applicationStateManager;

    public HasValidLicenseEvaluator(IApplicationStateManager applicationStateManager)
        => _applicationStateManager = applicationStateManager;

    public IObservable<bool> CanExecute => _applicationStateManager.StateChanged
        .Select(x => x.HasValidLicense())
        .DistinctUntilChanged();
}

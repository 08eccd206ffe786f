/*
 * Turns a plain unit observable into an environment trigger: each signal from the wrapped source
 * becomes an EnvironmentEventArgs that carries the ForceClose flag fixed at construction.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Oak.Core.EventArguments;

namespace Dratanor.Oak.Core.Behavior;

public class ReactiveEnvironmentTrigger : IObservableTrigger
{
    #region Fields

    private readonly IObservable<Unit> _observable;

    #endregion

    #region Constructors

    public ReactiveEnvironmentTrigger(IObservable<Unit> observable, bool forceClose = false)
    {
        _observable = observable;
        ForceClose = forceClose;
    }

    #endregion

    #region Properties

    public bool ForceClose { get; }

    /// <summary>
    /// Each read of this property builds a new projection over the source, and every event it emits
    /// has the same ForceClose value.
    /// </summary>
    public IObservable<EnvironmentEventArgs> Triggered => _observable.Select(x => new EnvironmentEventArgs(ForceClose));

    #endregion
}

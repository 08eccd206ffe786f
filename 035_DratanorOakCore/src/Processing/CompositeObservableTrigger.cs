/*
 * Combines several environment triggers into one, whose events are all of their events merged in
 * arrival order.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Processing;

public class CompositeObservableTrigger : IObservableTrigger
{
    #region Fields

    private readonly IObservableTrigger[] _triggers;

    #endregion

    #region Constructors

    public CompositeObservableTrigger(params IObservableTrigger[] triggers)
    {
        _triggers = triggers;
    }

    #endregion

    #region Properties

    /// <summary>
    /// With no triggers, the merge has no sources and emits nothing.
    /// </summary>
    public IObservable<EnvironmentEventArgs> Triggered => Observable.Merge(_triggers.Select(x => x.Triggered));

    #endregion
}

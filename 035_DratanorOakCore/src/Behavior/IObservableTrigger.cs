/*
 * Exposes an observable stream of environment event arguments emitted whenever the trigger fires.
 */
namespace Dratanor.Oak.Core.Behavior
{
    using Dratanor.Oak.Core.EventArguments;
    using System;
    using System.Reactive.Subjects;

    public interface IObservableTrigger
    {
        IObservable<EnvironmentEventArgs> Triggered { get; }
    }
}

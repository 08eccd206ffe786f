using System;
using Dratanor.Events;
using Dratanor.Oak.Core.EventArguments;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Raises an event when something in the environment changes that an open view must react to,
    /// such as its page object being removed or deselected.
    /// </summary>
    public interface IEnvironmentTrigger : IDisposable
    {
        IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered { get; }
    }
}

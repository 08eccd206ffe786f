using Dratanor.Events;
using System;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Tells whether a command can execute now, and raises CanExecuteChanged each time the answer changes.
    /// </summary>
    public interface ICommandEvaluator
    {
        IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged { get; }

        bool CanExecute();
    }
}

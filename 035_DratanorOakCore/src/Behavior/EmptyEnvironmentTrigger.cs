using Dratanor.Events;
using Dratanor.Oak.Core.EventArguments;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// A type of environment trigger that never triggers.
    /// </summary>
    public sealed class EmptyEnvironmentTrigger : IEnvironmentTrigger
    {
        /// <summary>
        /// The source for the trigger.
        /// </summary>
        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _trigger;

        /// <inheritdoc />
        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _trigger.Get();

        /// <inheritdoc />
        public void Dispose()
        {
        }    
    }
}

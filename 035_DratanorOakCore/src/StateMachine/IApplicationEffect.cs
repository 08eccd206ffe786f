using System.Threading.Tasks;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine
{
    /// <summary>
    /// An effect of the application state machine; its registered handler runs it.
    /// </summary>
    public interface IApplicationEffect : IStateMachineEffect
    {
    }

    /// <summary>
    /// Represents an <see cref="IStateMachineEffect"/> that is intended to be used within an <see cref="IApplicationStateMachineEffect{T}"/>.
    /// From an instance of this type, one application message should be returned.
    /// </summary>
    /// <typeparam name="T">The dependency injected when the effect is run within the state machine.</typeparam>
    public interface IApplicationEffect<T> : IStateMachineEffect
    {
        /// <summary>
        /// Runs the effect, based on the injected state.
        /// </summary>
        /// <param name="dependency">The injected state for the effect.</param>
        /// <returns>A message to send back to the state machine.</returns>
        Task<IApplicationMessage> Run(T dependency);
    }

    /// <summary>
    /// Represents an <see cref="IStateMachineEffect"/> that is intended to be used within an <see cref="IApplicationStateMachineEffect{T}"/>.
    /// From an instance of this type, one application message should be returned.
    /// </summary>
    /// <typeparam name="T1">The first dependency injected when the effect is run within the state machine.</typeparam>
    /// <typeparam name="T2">The second dependency injected when the effect is run within the state machine.</typeparam>
    public interface IApplicationEffect<T1, T2> : IStateMachineEffect
    {
        /// <summary>
        /// Runs the effect, based on the injected state.
        /// </summary>
        /// <returns>A message to send back to the state machine.</returns>
        Task<IApplicationMessage> Run(T1 dependency1, T2 dependency2);
    }
}

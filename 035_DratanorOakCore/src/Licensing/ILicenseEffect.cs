/*
 * Declares state-machine effects that run asynchronously and return an ILicenseMessage, in three
 * shapes that take zero, one or two typed dependencies.
 */
using Dratanor.StateMachine;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Licensing
{
    public interface ILicenseEffect : IStateMachineEffect
    {
        Task<ILicenseMessage> Run();
    }

    public interface ILicenseEffect<T> : IStateMachineEffect
    {
        Task<ILicenseMessage> Run(T dependency);
    }

    public interface ILicenseEffect<T1, T2> : IStateMachineEffect
    {
        Task<ILicenseMessage> Run(T1 dependency1, T2 dependency2);
    }
}

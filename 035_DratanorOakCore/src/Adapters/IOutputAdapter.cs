/*
 * Declares a disposable output adapter with a single parameterless Initialize step.
 */
namespace Dratanor.Oak.Core.Adapters
{
    using System;

    public interface IOutputAdapter : IDisposable
    {
        void Initialize();
    }
}

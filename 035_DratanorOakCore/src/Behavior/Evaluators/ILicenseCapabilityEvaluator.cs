using System;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    /// <summary>
    /// Enables a command while the license grants one capability.
    /// </summary>
    public interface ILicenseCapabilityEvaluator : ICommandEvaluator, IDisposable
    {
    }
}

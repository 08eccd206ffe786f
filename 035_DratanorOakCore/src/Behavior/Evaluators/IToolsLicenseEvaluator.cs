namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    /// <summary>
    /// Enables a command while the license grants the tools capability.
    /// </summary>
    public interface IToolsLicenseEvaluator : ICommandEvaluator
    {
    }
}

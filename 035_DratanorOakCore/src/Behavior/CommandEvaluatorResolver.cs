using System.Reflection;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Gives a handler marked with <see cref="RequiredLicenseCapabilityAttribute"/> the evaluator of that license
    /// capability; other handlers get none.
    /// </summary>
    public sealed class CommandEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ILicenseCapabilityEvaluatorFactory _licenseCapabilityEvaluatorFactory;

        public CommandEvaluatorResolver(ILicenseCapabilityEvaluatorFactory licenseCapabilityEvaluatorFactory)
        {
            _licenseCapabilityEvaluatorFactory = licenseCapabilityEvaluatorFactory ?? throw new ArgumentNullException(nameof(licenseCapabilityEvaluatorFactory));
        }

        public ICommandEvaluator Resolve<TCommand>(ICommandHandlerBase<TCommand, ICommandContext> handler)
        {
            // The attribute is read from the handler's runtime class, as the container reads the
            // metric and progress attributes.
            var attribute = handler.GetType().GetCustomAttribute<RequiredLicenseCapabilityAttribute>();
            return attribute == null ? null : _licenseCapabilityEvaluatorFactory.Create(attribute.Capability);
        }
    }
}

/*
 * Marks a command class with the license capability it needs. When the evaluator pipeline resolves
 * the attribute, the stored capability goes to the supplied factory, which builds the command
 * evaluator that checks it.
 */
using System;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Behavior;

/// <summary>
/// Requires a certain <see cref="LicenseCapability"/> before executing a command.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
public sealed class RequiredLicenseCapabilityAttribute : EvaluatorAttribute,
    IEvaluatorAttribute<RequiredLicenseCapabilityAttribute, Dratanor.Oak.Core.Evaluators.ILicenseCapabilityEvaluatorFactory>
{
    #region Constructors

    public RequiredLicenseCapabilityAttribute(LicenseCapability capability)
    {
        Capability = capability;
    }

    #endregion

    #region Properties

    public LicenseCapability Capability { get; }

    #endregion

    #region Methods

    /// <summary>
    /// The attribute only carries the capability value. How the capability is checked is decided
    /// entirely by the evaluator the factory creates.
    /// </summary>
    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(Dratanor.Oak.Core.Evaluators.ILicenseCapabilityEvaluatorFactory factory)
        => factory.Create(Capability);

    #endregion
}

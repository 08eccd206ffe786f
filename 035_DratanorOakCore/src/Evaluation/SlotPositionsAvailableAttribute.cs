using System;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Behavior;

/// <summary>
/// Evaluates whether the command is executable based on the available slot positions. Returns true if there are available legend or chart area positions.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
public sealed class SlotPositionsAvailableAttribute : EvaluatorAttribute, 
    IEvaluatorAttribute<SlotPositionsAvailableAttribute, ISlotPositionsAvailableEvaluator>
{
    #region Methods

    /// <summary>
    /// The evaluator service is returned directly, so every command marked with this attribute
    /// shares one evaluator.
    /// </summary>
    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(ISlotPositionsAvailableEvaluator factory) => factory;

    #endregion
}

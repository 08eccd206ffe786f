using System;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Behavior;

/// <summary>
/// Evaluates whether the command is executable or not based on the category axis selection. Returns true if category axis can be reset.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
public sealed class SelectedCategoryAxisCanResetAttribute : EvaluatorAttribute, 
    IEvaluatorAttribute<SelectedCategoryAxisCanResetAttribute, ISelectedCategoryAxisCanResetEvaluator>
{
    #region Methods

    /// <summary>
    /// The injected evaluator is itself the command evaluator, so the attribute adds no state and
    /// returns it directly.
    /// </summary>
    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(ISelectedCategoryAxisCanResetEvaluator factory) => factory;

    #endregion
}

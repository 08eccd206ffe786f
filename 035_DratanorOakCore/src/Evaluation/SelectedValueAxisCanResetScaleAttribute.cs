using System;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Behavior;

/// <summary>
/// Evaluates whether the command is executable or not based on the value axis selection. Retusn true if value axis can be reset.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
public sealed class SelectedValueAxisCanResetScaleAttribute : EvaluatorAttribute, 
    IEvaluatorAttribute<SelectedValueAxisCanResetScaleAttribute, ISelectedValueAxisCanResetScaleEvaluator>
{
    #region Methods

    /// <summary>
    /// No parameters: the resolved evaluator service itself decides whether the value axis scale
    /// can be reset.
    /// </summary>
    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(ISelectedValueAxisCanResetScaleEvaluator factory) => factory;

    #endregion
}

using System;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Behavior;

/// <summary>
/// Evaluates whether the command is executable or not based on the selected label. Retrurns true if the command can be applied to the selected label.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
public sealed class SelectedLabelCanPlaceAttribute : EvaluatorAttribute, 
    IEvaluatorAttribute<SelectedLabelCanPlaceAttribute, ISelectedLabelCanPlaceEvaluator>
{
    #region Methods

    /// <summary>
    /// The injected evaluator is returned as is; the attribute carries no parameters of its own.
    /// </summary>
    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(ISelectedLabelCanPlaceEvaluator factory) => factory;

    #endregion
}

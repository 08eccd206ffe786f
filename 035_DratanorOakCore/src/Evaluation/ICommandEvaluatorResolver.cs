using System;
using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Evaluation;

/// <summary>
/// Turns one kind of evaluator attribute found on a command handler into its evaluator.
/// </summary>
public interface ICommandEvaluatorResolver
{
    Type AttributeType { get; }

    ICommandEvaluator Resolve(object attribute);
}

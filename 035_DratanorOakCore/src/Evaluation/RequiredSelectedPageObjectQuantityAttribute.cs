/*
 * Attaches to a command class a rule on how many page objects must be selected, given as a
 * quantifier plus a count. Resolving the attribute passes both to the factory, which returns the
 * evaluator that applies the rule.
 */
using System;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Behavior;

/// <summary>
/// Evaluates that the number of selected page objects matches a certain quantity before executing.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public sealed class RequiredSelectedPageObjectQuantityAttribute : EvaluatorAttribute, IEvaluatorAttribute<
    RequiredSelectedPageObjectQuantityAttribute, ISelectedPageObjectQuantityEvaluatorFactory>
{
    #region Constructors

    /// <summary>
    /// The value is stored unchecked, so zero or negative counts reach the factory exactly as
    /// given.
    /// </summary>
    public RequiredSelectedPageObjectQuantityAttribute(Quantifier quantifier, int value)
    {
        Quantifier = quantifier;
        Value = value;
    }

    #endregion

    #region Properties

    public Quantifier Quantifier { get; }

    public int Value { get; }

    #endregion

    #region Methods

    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(ISelectedPageObjectQuantityEvaluatorFactory factory)
        => factory.Create(Quantifier, Value);

    #endregion
}

/*
 * Abstract base for evaluator attributes, placed once per class and inherited by subclasses.
 */
using System;

namespace Dratanor.Oak.Core.Evaluation;

[AttributeUsage(
    AttributeTargets.Class,
    AllowMultiple = false,
    Inherited = true)]
public abstract class EvaluatorAttribute : Attribute
{
    protected EvaluatorAttribute()
    {
    }
}

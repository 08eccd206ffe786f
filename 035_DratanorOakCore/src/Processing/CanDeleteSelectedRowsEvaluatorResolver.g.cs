using System;
using System.CodeDom.Compiler;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Processing;

[GeneratedCode("EvaluatorRegistrationSourceGenerator", "1.0.0")]
public sealed class CanDeleteSelectedRowsEvaluatorResolver: Evaluation.ICommandEvaluatorResolver
{
    private readonly ICanDeleteSelectedRowsEvaluator factory;

    public Type AttributeType { get; } = typeof(CanDeleteSelectedRowsAttribute);

    public CanDeleteSelectedRowsEvaluatorResolver(ICanDeleteSelectedRowsEvaluator factory)
    {
        this.factory = factory;
    }

    private static readonly CanDeleteSelectedRowsAttribute Instance = new();
    
    [GeneratedCode("EvaluatorRegistrationSourceGenerator", "1.0.0")]
    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(object attribute) => Instance.Resolve(factory);
}

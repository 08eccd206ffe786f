using System;
using System.CodeDom.Compiler;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Processing;

[GeneratedCode("EvaluatorRegistrationSourceGenerator", "1.0.0")]
public sealed class CanDeleteSelectedColumnsEvaluatorResolver: Evaluation.ICommandEvaluatorResolver
{
    private readonly ICanDeleteSelectedColumnsEvaluator factory;

    public Type AttributeType { get; } = typeof(CanDeleteSelectedColumnsAttribute);

    public CanDeleteSelectedColumnsEvaluatorResolver(ICanDeleteSelectedColumnsEvaluator factory)
    {
        this.factory = factory;
    }

    private static readonly CanDeleteSelectedColumnsAttribute Instance = new();
    
    [GeneratedCode("EvaluatorRegistrationSourceGenerator", "1.0.0")]
    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(object attribute) => Instance.Resolve(factory);
}

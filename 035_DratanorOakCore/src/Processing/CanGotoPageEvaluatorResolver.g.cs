using System;
using System.CodeDom.Compiler;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Processing;

[GeneratedCode("EvaluatorRegistrationSourceGenerator", "1.0.0")]
public sealed class CanGotoPageEvaluatorResolver: Evaluation.ICommandEvaluatorResolver
{
    private readonly ICanGotoPageEvaluator factory;

    public Type AttributeType { get; } = typeof(CanGotoPageAttribute);

    public CanGotoPageEvaluatorResolver(ICanGotoPageEvaluator factory)
    {
        this.factory = factory;
    }

    private static readonly CanGotoPageAttribute Instance = new();
    
    [GeneratedCode("EvaluatorRegistrationSourceGenerator", "1.0.0")]
    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(object attribute) => Instance.Resolve(factory);
}

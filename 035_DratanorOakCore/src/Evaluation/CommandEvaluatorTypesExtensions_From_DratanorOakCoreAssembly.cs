namespace Dratanor.Oak.Core.Evaluation;

using System.CodeDom.Compiler;

public static partial class CommandEvaluatorTypesExtensions_From_DratanorOakCoreAssembly
{
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    [GeneratedCode("EvaluatorRegistrationSourceGenerator", "1.0.0")]
    private static global::Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve<T>(global::System.Collections.Generic.Dictionary<global::System.Type, global::Dratanor.Oak.Core.Evaluation.ICommandEvaluatorResolver> evalutorMappings, T data) {
        return evalutorMappings[typeof(T)].Resolve(data);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    [GeneratedCode("EvaluatorRegistrationSourceGenerator", "1.0.0")]
    private static global::Dratanor.Oak.Core.Evaluators.ICommandEvaluator ResolveNull<T>(global::System.Collections.Generic.Dictionary<global::System.Type, global::Dratanor.Oak.Core.Evaluation.ICommandEvaluatorResolver> evalutorMappings) {
        return evalutorMappings[typeof(T)].Resolve(null);
    }
}

namespace Dratanor.Serialization.Resolvers;

/// <summary>
/// Hands out one type info factory per type analyzer.
/// </summary>
internal interface ITypeInfoContainer
{
    ITypeInfoFactory GetFactory<T>() where T : ITypeAnalyzer, new();

    ITypeInfoFactory GetFactory();
}

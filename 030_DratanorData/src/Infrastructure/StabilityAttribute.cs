namespace Dratanor.Data.Infrastructure;

/// <summary>
/// How settled a type's form is.
/// </summary>
public enum Stability
{
    Stable,
}

/// <summary>
/// Marks how settled a type's form is.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
public sealed class StabilityAttribute(Stability stability) : Attribute
{
    public Stability Stability { get; } = stability;
}

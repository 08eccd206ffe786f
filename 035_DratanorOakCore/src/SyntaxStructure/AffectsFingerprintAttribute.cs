namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Marks a type whose data changes the look of what the syntax tree renders.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct)]
public sealed class AffectsFingerprintAttribute : Attribute
{
}

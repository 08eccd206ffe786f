namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Marks a member of a map element that its rendering depends on.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
public sealed class RenderMemberAttribute : Attribute
{
}

namespace Dratanor.Commons.Diagnostics.Attributes;

/// <summary>
/// Marks an interface as part of the system model: a long-lived service whose state the
/// diagnostics describe. It carries no behaviour.
/// </summary>
[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
public sealed class SystemModelAttribute : Attribute
{
}

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Documents that a map element must be supported by the given collision or arrange extension,
/// and why.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireExtensionSupportAttribute(Type extensionType) : Attribute
{
    public Type ExtensionType { get; } = extensionType;

    public string? Justification { get; init; }
}

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// The kind of owner a cloud template collection belongs to.
/// </summary>
public enum OwnerType
{
    LocalTemplateOwner,
    WebAssets,
}

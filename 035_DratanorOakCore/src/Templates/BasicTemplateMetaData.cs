namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// The author and display name of a template, with its times of creation and last change where
/// the source knows them.
/// </summary>
public sealed record BasicTemplateMetaData(
    string Author,
    string DisplayName,
    DateTimeOffset? CreatedAt = null,
    DateTimeOffset? UpdatedAt = null,
    string? UpdatedBy = null) : ITemplateMetaData
{
    public string GetOrderName() => DisplayName;

    public DateTime GetOrderUpdatedAt() => (UpdatedAt ?? CreatedAt)?.UtcDateTime ?? DateTime.MinValue;
}

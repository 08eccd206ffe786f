/*
 * Placeholder metadata that yields an empty order name and DateTime.MinValue.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed record MissingTemplateMetaData : ITemplateMetaData
{
    public string GetOrderName() => string.Empty;

    public DateTime GetOrderUpdatedAt() => DateTime.MinValue;
}

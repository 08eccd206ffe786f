/*
 * Template pointer with a deletable flag, an optional delete tooltip and optional metadata.
 */
namespace Dratanor.Oak.Core.Templates;

public interface IMetaDataTemplatePointer : ITemplatePointer, IComparable<ITemplatePointer>
{
    string? DeleteTooltip { get; }
    bool IsDeletable { get; }
    ITemplateMetaData? MetaData { get; }
}

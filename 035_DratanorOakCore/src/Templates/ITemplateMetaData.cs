/*
 * Supplies the name and update time used for ordering templates.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateMetaData
{
    string GetOrderName();
    DateTime GetOrderUpdatedAt();
}

/*
 * Value-equal description of a template connection, identified only by its template collection id.
 */
namespace Dratanor.Oak.Core.DataServiceManagement
{
    public record TemplateExternalConnection(string TemplateCollectionId)
        : IExternalConnection;
}

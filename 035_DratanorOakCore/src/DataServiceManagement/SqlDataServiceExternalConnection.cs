/*
 * Value-equal description of a SQL connection by its connection string and name.
 */
namespace Dratanor.Oak.Core.DataServiceManagement
{
    public record SqlDataServiceExternalConnection(string connectionString, string connectionName)
        : IExternalConnection;
}

namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// What an externally connected item is connected to (a data service, a file, a SQL service or a
/// template). The records that implement it are value-equal, so items group by their connection.
/// </summary>
public interface IExternalConnection
{
}

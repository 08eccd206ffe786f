using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// Identifies the Data Service that has been imported from an external source.
/// </summary>
[SystemModel]
public interface IDataServiceResult
{
    /// <summary>
    /// The common base of the embedded, static, Excel, SQL and random results.
    /// </summary>
    IDataService DataService { get; }
}

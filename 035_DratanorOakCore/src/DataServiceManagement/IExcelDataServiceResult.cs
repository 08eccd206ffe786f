using Dratanor.Data.Infrastructure;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// A Data service that holds a link to an external excel document.
/// </summary>
public interface IExcelDataServiceResult : IConnectedDataServiceResult, IDataServiceResult
{
    /// <summary>
    /// The Excel service behind this connected result.
    /// </summary>
    ExcelDataService ExcelDataService { get; }
}

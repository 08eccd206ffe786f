using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// Lets the last produced data derive from a data service. This way we can know the data was
/// produced by a data service.
/// </summary>
[SystemModel]
public interface IPageObjectDataServiceResult
{
    /// <summary>
    /// The data service result that produced the last data of this page object.
    /// </summary>
    IConnectedDataServiceResult DataServiceResult { get; }
    PageObjectKey PageObjectKey { get; }
}

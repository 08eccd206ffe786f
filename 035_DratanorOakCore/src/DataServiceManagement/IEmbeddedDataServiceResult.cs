/*
 * Data service result typed for direct access to an EmbeddedDataService.
 */
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

public interface IEmbeddedDataServiceResult : IDataServiceResult
{
    EmbeddedDataService EmbeddedDataService { get; }
}

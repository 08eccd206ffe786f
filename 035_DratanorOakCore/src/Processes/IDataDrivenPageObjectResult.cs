/*
 * Page object result that also carries a data-driven page object and a data service.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes;

public interface IDataDrivenPageObjectResult : IPageObjectResult
{
    IDataDrivenPageObject DataDrivenPageObject { get; }
    IDataService DataService { get; }
}

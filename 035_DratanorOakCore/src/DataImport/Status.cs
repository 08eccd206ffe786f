/*
 * Declares a cancellable asynchronous contract for fetching external data from an Excel import
 * definition, and an enumeration of three actions for a fetch result.
 */
using System.Diagnostics.Contracts;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.DataImport
{
    public interface IAsyncExcelDataImporter
    {
        Task<ExternalData> FetchAsync(
            IExcelImportDefinition request,
            System.Threading.CancellationToken cancellationToken);
    }

    public enum FetchResultAction
    {
        None,
        Report,
        Update
    }
}

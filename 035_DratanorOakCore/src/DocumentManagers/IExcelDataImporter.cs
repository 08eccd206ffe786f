using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.DocumentManagers
{
    public interface IExcelDataImporter
    {
        /// <summary>
        /// The tracker overloads deliver results through the trackers, while the definition
        /// overload below returns the data to the caller.
        /// </summary>
        Task FetchAsync(ConnectedDataServiceTracker<ExcelDataService> tracker, CancellationToken cancellationToken);

        Task FetchAsync(ImmutableArray<ConnectedDataServiceTracker<ExcelDataService>> trackers, CancellationToken cancellationToken);

        /// <summary>
        /// Do an import without having a dataservice present, i.e. when changing import settings.
        /// </summary>
        Task<ExternalData> FetchAsync(IExcelImportDefinition request);
    }
}

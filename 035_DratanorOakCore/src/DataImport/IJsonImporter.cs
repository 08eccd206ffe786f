/*
 * Imports JSON either as bare ExternalData or as a new page object paired with its data service;
 * both forms take a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Json;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.DataImport;

public interface IJsonImporter
{
    Task<ExternalData> ImportData(IJsonImportDefinition definition, CancellationToken cancellationToken);
    Task<(IPageObject PageObject, IDataService DataService)> ImportObject(IJsonImportDefinition definition, CancellationToken cancellationToken);
}

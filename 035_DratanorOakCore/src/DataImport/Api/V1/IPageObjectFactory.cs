/*
 * Builds a table object together with its data service from API data, returning both as a tuple;
 * generic factory and definition types let any data service kind be used.
 */
using Dratanor.Data.Api.V1;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;


namespace Dratanor.Oak.Core.DataImport.Api.V1;

public interface IPageObjectFactory
{
    (TableObject PageObject, TDataService DataService) CreateTableObject<TDataService, TDataServiceDefinition>(IDataServiceFactory<TDataService, TDataServiceDefinition> dataServiceFactory, TDataServiceDefinition definition, ApiData data)
        where TDataService : IDataService;
}

/*
 * Creates, from API data, a table page object together with the data service that feeds it. The
 * data is wrapped as composite, overridable external data and handed to the caller's data service
 * factory under a new service key. The table gets a new page object key, the default culture and
 * that service's key. Rules become modifiers, and the table goes through the unique cloner before
 * both are returned.
 */
using System.Collections.Immutable;
using Dratanor.Data.Api.V1;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.DataImport.Api.V1;

public sealed class PageObjectFactory : IPageObjectFactory
{
    private readonly IDataFactory _dataFactory;
    private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
    private readonly IModifierFactory _modifierFactory;
    private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeyGenerator;
    private readonly IRuntimeConfiguration _runtimeConfiguration;
    private readonly IUniqueCloner<IPageObject> _uniqueCloner;

    public PageObjectFactory(IDataFactory dataFactory, IModifierFactory modifierFactory,
        IUniqueCloner<IPageObject> uniqueCloner, IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator,
        IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator, IRuntimeConfiguration runtimeConfiguration)
    {
        _dataFactory = dataFactory;
        _modifierFactory = modifierFactory;
        _uniqueCloner = uniqueCloner;
        _pageObjectKeyGenerator = pageObjectKeyGenerator;
        _dataServiceKeyGenerator = dataServiceKeyGenerator;
        _runtimeConfiguration = runtimeConfiguration;
    }

    public (TableObject PageObject, TDataService DataService)
        CreateTableObject<TDataService, TDataServiceDefinition>(IDataServiceFactory<TDataService, TDataServiceDefinition> dataServiceFactory, TDataServiceDefinition definition, ApiData data)
        where TDataService : IDataService
    {
        var dataSource = new CompositeData(new ExternalOverridableData(_dataFactory.CreateExternalData(data)));
        // Each call asks both generators for a new key, one for the service and one for the table.
        var dataServiceKey = _dataServiceKeyGenerator.GetNext();
        var dataService = dataServiceFactory.Create(dataServiceKey, definition, dataSource);

        var pageObject = TableObject
            .Create(_pageObjectKeyGenerator.GetNext(), LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture))
            .WithDataSourceKey(dataService.Key);

        // Null rules leave the table without modifiers.
        if (data.Rules != null)
        {
            var modifiers = _modifierFactory.FromApiRules(data.Rules);
            pageObject = pageObject.WithModifiers(modifiers.ToImmutableArray());
        }

        // The returned table is the clone, made after key, data source and modifiers are set; the
        // cast requires the cloner to return a TableObject for a TableObject.
        pageObject = (TableObject)_uniqueCloner.Clone(pageObject);

        return (pageObject, dataService);
    }
}

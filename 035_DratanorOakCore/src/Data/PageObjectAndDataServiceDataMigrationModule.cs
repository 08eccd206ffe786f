using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Data;

/// <summary>
/// Moves a page object's data out of its data service and returns the adjusted pair. The page
/// object ends up with embedded overridable data. Connected services keep only their external data.
/// </summary>
public static class PageObjectAndDataServiceDataMigrationModule
{
    public static (IDataService, IDataDrivenPageObject) Migrate(
        IDataService dataService,
        IDataDrivenPageObject dataDrivenPageObject
    )
    {
        // Already-migrated objects come back unchanged, so running this twice does not embed or
        // clear anything a second time.
        if (dataDrivenPageObject.Data.IsMigrated)
        {
            return (dataService, dataDrivenPageObject);
        }

        // Any data service type not listed here throws NotSupportedException, so each new service
        // type needs a case.
        return dataService switch
        {
            EmptyDataService s => MigrateEmpty(s, dataDrivenPageObject),
            EmbeddedDataService s => MigrateEmbedded(s, dataDrivenPageObject),
            StaticDataService s => MigrateStatic(s, dataDrivenPageObject),
            ExcelDataService s => MigrateExcel(s, dataDrivenPageObject),
            JsonDataService s => MigrateJson(s, dataDrivenPageObject),
            PushDataService s => MigratePush(s, dataDrivenPageObject),
            RandomDataService s => MigrateRandom(s, dataDrivenPageObject),
            SqlDataService s => MigrateSql(s, dataDrivenPageObject),
            _ => throw new NotSupportedException(
                $"Unsupported data service type: {dataService.GetType()}"
            ),
        };
    }

    private static (ExcelDataService, IDataDrivenPageObject) MigrateExcel(
        ExcelDataService dataService,
        IDataDrivenPageObject dataDrivenPageObject
    )
    {
        var embeddedOverridable = dataService.Data.CreateOverrideData(); // Hvis der ikke er overrided content, skal der også laves en overrideable, da man ellers ikke kan vælge at overskrive senere.
        // The override data has already been taken from dataService.Data above. The service then
        // keeps only its external data, without formulas, and the page object holds the rest.
        var clearedExternal = dataService.Data.ClearAllExceptExternalData(true);
        var migratedPageObject = dataDrivenPageObject.WithData(embeddedOverridable);
        return (dataService.WithData(clearedExternal), migratedPageObject);
    }

    private static (JsonDataService, IDataDrivenPageObject) MigrateJson(
        JsonDataService dataService,
        IDataDrivenPageObject dataDrivenPageObject
    )
    {
        var embeddedOverridable = dataService.Data.CreateOverrideData(); // Hvis der ikke er overrided content, skal der også laves en overrideable, da man ellers ikke kan vælge at overskrive senere.
        var clearedExternal = dataService.Data.ClearAllExceptExternalData(true);
        var migratedPageObject = dataDrivenPageObject.WithData(embeddedOverridable);
        return (dataService.WithData(clearedExternal), migratedPageObject);
    }

    private static (PushDataService, IDataDrivenPageObject) MigratePush(
        PushDataService dataService,
        IDataDrivenPageObject dataDrivenPageObject
    )
    {
        var embeddedOverridable = dataService.Data.CreateOverrideData(); // Hvis der ikke er overrided content, skal der også laves en overrideable, da man ellers ikke kan vælge at overskrive senere.
        var clearedExternal = dataService.Data.ClearAllExceptExternalData(true);
        var migratedPageObject = dataDrivenPageObject.WithData(embeddedOverridable);
        return (dataService.WithData(clearedExternal), migratedPageObject);
    }

    private static (RandomDataService, IDataDrivenPageObject) MigrateRandom(
        RandomDataService dataService,
        IDataDrivenPageObject dataDrivenPageObject
    )
    {
        var embeddedOverridable = dataService.Data.CreateOverrideData(); // Hvis der ikke er overrided content, skal der også laves en overrideable, da man ellers ikke kan vælge at overskrive senere.
        var clearedExternal = dataService.Data.ClearAllExceptExternalData(true);
        var migratedPageObject = dataDrivenPageObject.WithData(embeddedOverridable);
        return (dataService.WithData(clearedExternal), migratedPageObject);
    }

    private static (SqlDataService, IDataDrivenPageObject) MigrateSql(
        SqlDataService dataService,
        IDataDrivenPageObject dataDrivenPageObject
    )
    {
        var embeddedOverridable = dataService.Data.CreateOverrideData(); // Hvis der ikke er overrided content, skal der også laves en overrideable, da man ellers ikke kan vælge at overskrive senere.
        var clearedExternal = dataService.Data.ClearAllExceptExternalData(true);
        var migratedPageObject = dataDrivenPageObject.WithData(embeddedOverridable);
        return (dataService.WithData(clearedExternal), migratedPageObject);
    }

    /// <summary>
    /// An embedded service holds no external data, so everything moves into the page object. The
    /// data source key is dropped and the service becomes the shared EmptyDataService instance.
    /// </summary>
    private static (EmptyDataService, IDataDrivenPageObject) MigrateEmbedded(
        EmbeddedDataService dataService,
        IDataDrivenPageObject dataDrivenPageObject
    )
    {
        var migratedPageObject = dataDrivenPageObject
            .WithData(new EmbeddedOverridableData(dataService.Data))
            .WithDataSourceKey(DataServiceKey.Empty);

        return (EmptyDataService.Instance, migratedPageObject);
    }

    /// <summary>
    /// Handled the same way as embedded data: everything moves into the page object and the source
    /// becomes the empty service.
    /// </summary>
    private static (EmptyDataService, IDataDrivenPageObject) MigrateStatic(
        StaticDataService dataService,
        IDataDrivenPageObject dataDrivenPageObject
    )
    {
        var migratedPageObject = dataDrivenPageObject
            .WithData(new EmbeddedOverridableData(dataService.Data))
            .WithDataSourceKey(DataServiceKey.Empty);

        return (EmptyDataService.Instance, migratedPageObject);
    }

    private static (EmptyDataService, IDataDrivenPageObject) MigrateEmpty(
        EmptyDataService dataService,
        IDataDrivenPageObject dataDrivenPageObject
    )
    {
        // There is no data to move, so only the WithMigrated flag is set; the check at the top
        // then skips this object next time.
        var data = dataDrivenPageObject.Data.WithMigrated();

        var migratedPageObject = data.Pipe(dataDrivenPageObject.WithData);

        return (dataService, migratedPageObject);
    }
}

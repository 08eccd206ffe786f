/*
 * Places a table page object bound to a new static data service that holds data from the static
 * data reader. A data service key and a page object key are each generated up front. The table is
 * created with that page object key and the default culture, bound to the service key, and placed
 * with the service in one command. Unlike the other create handlers shown here, this one does not
 * clone the table, so its key comes straight from the generator.
 */
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Data.Readers;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public record CreateStaticTableObjectCommand;

[VisualizeProgress]
[TrackMetric("dd23f126-8da5-4a6e-90ac-8fababf1ed76")]
[HasActivePage]
[AutoRegister(LifestyleType.Scoped)]
public sealed class CreateStaticTableObjectCommandHandler(
    IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator,
    IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator,
    IRuntimeConfiguration runtimeConfiguration
) : ICommandHandler<CreateStaticTableObjectCommand, ICommandContext> {

    /// <summary>
    /// Both key generators are null-checked at construction, so a missing one fails when the
    /// handler is built rather than in Execute. The runtime configuration gets no such check.
    /// </summary>
    private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeyGenerator = pageObjectKeyGenerator ?? throw new ArgumentNullException(nameof(pageObjectKeyGenerator));
    private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator = dataServiceKeyGenerator ?? throw new ArgumentNullException(nameof(dataServiceKeyGenerator));
    private readonly IRuntimeConfiguration _runtimeConfiguration = runtimeConfiguration;

    public void Execute(CreateStaticTableObjectCommand command, ICommandContext ctx) {

        EmbeddedData data = new(
            StaticDataReader.Instance.Read().ToDenseDataStorage(),
            1,
            1
        );

        DataServiceKey key = _dataServiceKeyGenerator.GetNext();
        PageObjectKey pageObjectKey = _pageObjectKeyGenerator.GetNext();
        StaticDataService dataService = StaticDataService.Create(key, data);
        TableObject table = TableObject.Create(pageObjectKey, LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture)).WithDataSourceKey(dataService.Key);
        ctx.Execute(new PlacePageObjectCommand(table, dataService));
    }
}

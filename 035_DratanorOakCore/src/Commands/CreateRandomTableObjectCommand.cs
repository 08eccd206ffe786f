/*
 * Creates a table page object fed by a new random data service. One read from the random data
 * reader is stored densely, tagged with the current UTC time as external data and wrapped in
 * composite data. The result is registered under a freshly generated service key. The template
 * factory builds the table from that service, and the table is cloned through the unique cloner.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Services;
using Dratanor.WebApi.Models;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed record CreateRandomTableObjectCommand;

[VisualizeProgress]
[TrackMetric("b0bb0a01-d7e6-434c-894d-ffac4a9cbf52")]
[HasActivePage]
[AutoRegister(LifestyleType.Scoped)]
public sealed class CreateRandomTableObjectCommandHandler(
    IUniqueKeyGenerator<DataServiceKey> DataServiceKeyGenerator,
    IUniqueCloner<IPageObject> PageObjectUniqueCloner,
    ITableObjectTemplateFactory TableObjectTemplateFactory
) : ICommandHandler<CreateRandomTableObjectCommand, ICommandContext> {
    public void Execute(CreateRandomTableObjectCommand command, ICommandContext ctx) {
        CompositeData initialData = new(
            new ExternalOverridableData(
                new ExternalData(
                    RandomDataReader.Instance.Read().ToDenseDataStorage(),
                    DateTime.UtcNow
                )
            )
        );

        RandomDataService dataService = RandomDataService.Create(
            DataServiceKeyGenerator.GetNext(),
            initialData
        );

        var table = TableObjectTemplateFactory
            .Create(dataService, null)
            .GetUniqueClone(PageObjectUniqueCloner);

        // The service is passed along with the table so that both are placed together by one
        // command.
        ctx.Execute(new PlacePageObjectCommand(table, dataService));
    }
}

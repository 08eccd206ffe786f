/*
 * Builds an empty embedded table with the requested number of columns and rows. The template
 * factory turns it into a table page object, which is cloned through the unique cloner and placed
 * by running a place-page-object command on the same context.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Services;
using Dratanor.WebApi.Models;
using Dratanor.Foundation;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed record CreateEmptyTableCommand(int Columns, int Rows);

[VisualizeProgress]
[TrackMetric("234423b2-0042-4890-9c23-0ad496653a53")]
[RequiredLicenseCapability(LicenseCapability.Create)]
[HasActivePage]
[AutoRegister(LifestyleType.Scoped)]
public sealed class CreateEmptyTableCommandHandler(
    IUniqueCloner<IPageObject> UniqueCloner,
    ITableObjectTemplateFactory TableObjectTemplateFactory
) : ICommandHandler<CreateEmptyTableCommand, ICommandContext> {
    public void Execute(CreateEmptyTableCommand command, ICommandContext ctx) {
        // Columns and Rows are passed to EmbeddedData.CreateEmpty unchecked, so any handling of
        // zero or negative sizes rests with that method.
        EmbeddedData empty = EmbeddedData.CreateEmpty(command.Columns, command.Rows);

        var table = TableObjectTemplateFactory
            .Create(null, new EmbeddedOverridableData(empty))
            .GetUniqueClone(UniqueCloner);

        // The table carries its data as embedded data, so no data service is placed with it and
        // Maybe.Empty is passed instead.
        var command1 = new PlacePageObjectCommand(table, Maybe<Dratanor.Data.DataServices.IDataService>.Empty);
        ctx.Execute(command1);
    }
}

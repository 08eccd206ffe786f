/*
 * Reads an interchange JSON file, deserializes it as a canvas, and places each table component on
 * the page. It converts each table and issues a PlacePageObjectCommand with no data service.
 */
using System.IO;
using System.Text.Json;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Interchange;
using Dratanor.Data.DataServices;
using Grunt.Interchange.V1.ContentModel.Serialization;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[HasActivePage]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<LoadFromInterchangeCommand, ICommandContext>))]
public sealed class LoadFromInterchangeCommandHandler : ICommandHandler<LoadFromInterchangeCommand, ICommandContext>
{
  private readonly ContentModelImporter _converter;

  public LoadFromInterchangeCommandHandler(ContentModelImporter converter)
  {
    _converter = converter;
  }

  public void Execute(LoadFromInterchangeCommand command, ICommandContext ctx)
  {
    // A missing or unreadable file throws here, before anything is placed.
    var fileText = File.ReadAllText(command.FilePath);
    var canvas = JsonSerializer.Deserialize(fileText, JsonConfig.CanvasTypeInfo);

    // A JSON null document yields no canvas, so the handler returns without placing anything.
    if (canvas is null)
    {
      return;
    }

    foreach (var component in canvas.Components)
    {
      // Only Table components are handled; any other component type falls through the switch and
      // is skipped.
      switch (component)
      {
        case Table table:
          {
            var converted = _converter.ConvertTable(table);

            ctx.Execute(new PlacePageObjectCommand(converted, Maybe<IDataService>.Empty));

            break;
          }
      }
    }
  }
}

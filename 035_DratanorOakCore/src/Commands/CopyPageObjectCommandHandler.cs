using System.Collections.Immutable;
using System.IO;
using Dratanor.Library.Clipboard;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;
using Dratanor.Serialization;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Puts the page object, with its data service and resources, on the clipboard under the
/// "GruntObject" format, in the container the clipboard service reads back for pasting.
/// </summary>
[VisualizeProgress]
[HasActivePage]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<CopyPageObjectCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class CopyPageObjectCommandHandler(
    IProjectPipeline ProjectPipeline,
    IPageObjectResourceDataFactory PageObjectResourceDataFactory,
    IClipboard Clipboard,
    ISerializationService SerializationService,
    IIOFactory IOFactory) : ICommandHandler<CopyPageObjectCommand, ICommandContext>
{
    // The one format the clipboard service looks for.
    private sealed class GruntDataObject(byte[] data) : IClipboardDataObject
    {
        public Task<object?> GetData(string format) =>
            Task.FromResult(format == GruntClipboardDataContainer.GruntDataFormat ? (object?)data : null);

        public Task<bool> HasFormat(string format) => Task.FromResult(format == GruntClipboardDataContainer.GruntDataFormat);

        public Task<ImmutableArray<string>> GetFormats() => Task.FromResult(ImmutableArray.Create(GruntClipboardDataContainer.GruntDataFormat));
    }

    /// <inheritdoc />
    public void Execute(CopyPageObjectCommand command, ICommandContext ctx)
    {
        // Read from the last input, so a cut copies the object before its delete is resolved.
        var resourceData = PageObjectResourceDataFactory.Create(ProjectPipeline.LastInput, command.PageObjectKey);

        using var stream = new MemoryStream();
        SerializationService.Serialize(IOFactory, stream, new GruntClipboardDataContainer(resourceData));

        // Copied, so the data stays on the clipboard after the program closes.
        Clipboard.SetDataObjectAsync(new GruntDataObject(stream.ToArray()), true).GetAwaiter().GetResult();
    }
}

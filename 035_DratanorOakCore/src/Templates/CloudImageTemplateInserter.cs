/*
 * Inserts a cloud-hosted image template onto the active slide. The pointer supplies the image
 * size, and the cloud template service downloads the image to a local file. An insert-image
 * command is built from that file path and size, then runs through the command container.
 */
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Templates;

public sealed class CloudImageTemplateInserter : ITemplateInserter
{
    public CloudImageTemplateInserter(IStatefulCommandHandlerContainer commands, ICloudTemplateService cloudTemplateService)
    {
        _commands = commands;
        _cloudTemplateService = cloudTemplateService;
    }

    public bool CanInsert(ITemplate template) => template is CloudImageTemplate;

    public async Task Insert(ITemplate template, bool allowPlacement, bool breakTemplateConnection, TemplateInsertFormatting formatting)
    {
        // Both checks must pass, so a CloudImageTemplate whose pointer is not a
        // CloudTemplatePointer is rejected the same way as any other template type.
        if (template is not CloudImageTemplate cit || cit.Pointer is not CloudTemplatePointer cp)
        {
            throw new NotSupportedException($"Template type is not supported {template}");
        }

        // The rectangle is anchored at the origin, so only the pointer's size matters; for
        // example, Width 800 and Height 600 give Rectangle(0, 0, 800, 600).
        var bounds = new Rectangle(0, 0, cp.Width, cp.Height);

        // The download is awaited before the command is built because the command needs the local
        // FilePath returned by the service.
        var uri = await _cloudTemplateService.DownloadImageTemplateAsync(cit.CollectionId, cit.TemplateId);
        var ins = new InsertImageToActiveSlideCommand(uri.FilePath, bounds);

        _commands
            .Bake(ins)
            .Execute();
    }

    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly ICloudTemplateService _cloudTemplateService;
}

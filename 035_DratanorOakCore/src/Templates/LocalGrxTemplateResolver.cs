using System.IO;
using Dratanor.Library.IO;
using Dratanor.Oak.Core.IO;
using Dratanor.Serialization;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Reads the page object template behind a local .grx pointer, the package its saver wrote.
/// </summary>
public sealed class LocalGrxTemplateResolver : ITemplateResolver<LocalGrxTemplatePointer>
{
    private readonly IFileSystem _fileSystem;
    private readonly ISerializationService _serializationService;

    public LocalGrxTemplateResolver(ISerializationService serializationService, IFileSystem fileSystem)
    {
        _serializationService = serializationService;
        _fileSystem = fileSystem;
    }

    public bool CanHandle(ITemplatePointer pointer) => pointer is LocalGrxTemplatePointer;

    /// <summary>
    /// A package that holds other resource data than a page object gives no template.
    /// </summary>
    public Task<ITemplate?> GetTemplate(LocalGrxTemplatePointer pointer) => Task.Run(() =>
    {
        using Stream stream = _fileSystem.OpenRead(pointer.GrxFile.FullName);
        var package = _serializationService.Deserialize<ResourceDataPackage>(new XmlSerializationIOFactory(), stream);
        return package.ResourceData is PageObjectResourceData resourceData
            ? (ITemplate?)new PageObjectResourceDataTemplate(pointer, resourceData)
            : null;
    });

    public Task<ITemplate?> GetTemplate(ITemplatePointer pointer)
    {
        if (pointer is not LocalGrxTemplatePointer grxPointer)
            throw new InvalidOperationException($"Unsupported pointer type: [{pointer?.GetType()}]. Expected [{typeof(LocalGrxTemplatePointer)}]");
        return GetTemplate(grxPointer);
    }
}

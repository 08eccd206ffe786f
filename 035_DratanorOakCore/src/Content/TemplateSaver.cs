using System.IO;
using System.Text;
using System.Text.Json;
using Dratanor.Library.IO;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Templates;
using Dratanor.Serialization;
using Grunt.OutputAdapters.PowerPoint.Templates;

namespace Dratanor.Oak.Core.Content;

/// <summary>
/// Saves page object templates into a local template folder: the resource data as a .grx package
/// of the current version, and beside it the .meta file with the template's name and its author.
/// </summary>
public sealed class TemplateSaver : ITemplateSaver
{
    private readonly IEnvironment _environment;
    private readonly IFileSystem _fileSystem;
    private readonly ISerializationService _serializationService;

    public TemplateSaver(ISerializationService serializationService, IFileSystem fileSystem, IEnvironment environment)
    {
        _serializationService = serializationService;
        _fileSystem = fileSystem;
        _environment = environment;
    }

    /// <summary>
    /// A fresh GUID names the file, so saving the same name twice gives two templates.
    /// </summary>
    public Task Save(string name, PageObjectResourceData data, ITemplateSourceCrate destination) => Task.Run(() =>
    {
        if (destination.Source is not LocalFolderTemplateSource source)
            throw new NotSupportedException($"Templates cannot be saved to {destination.Source}");

        _fileSystem.CreateDirectory(source.Location.Path);
        var filePath = Path.Combine(source.Location.Path, $"{Guid.NewGuid()}.grx");
        using (var stream = _fileSystem.CreateFileStream(filePath, FileMode.CreateNew))
            _serializationService.Serialize(new XmlSerializationIOFactory(), stream, new ResourceDataPackage(data, _environment.GetCurrentVersion()));

        var metaData = new LocalFolderGrxTemplatePointerResolver.JsonMetaData { Name = name, Source = _environment.GetStoredLicense().Name };
        using (var writer = _fileSystem.CreateText(LocalFolderGrxTemplatePointerResolver.GetMetaDataPath(filePath)))
            writer.Write(JsonSerializer.Serialize(metaData, TemplateMetaDataJsonContext.Default.JsonMetaData));
    });
}

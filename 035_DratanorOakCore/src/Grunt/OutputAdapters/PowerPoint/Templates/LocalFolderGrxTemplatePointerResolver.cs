/*
 * Lists page object templates for local folder sources. The public GetTemplates keeps only local
 * folder sources and merges what the adapter yields for each one. The adapter calls back into the
 * private GetTemplates to list a single folder. That listing runs on the thread pool: it scans the
 * folder recursively for .grx files and reads an optional JSON .meta file beside each one into the
 * pointer's metadata.
 */
using System.Collections.Immutable;
using System.IO;
using System.Text;
using System.Text.Json;
using Dratanor.Foundation;
using Dratanor.Library.IO;
using Dratanor.Oak.Core.Templates;

namespace Grunt.OutputAdapters.PowerPoint.Templates;

/// <summary>
/// Offers every .grx page object template under a local template folder, including subfolders,
/// named by the metadata file beside it (the file name where it has none).
/// </summary>
public sealed class LocalFolderGrxTemplatePointerResolver : ITemplatePointerResolver
{
    private readonly LocalTemplatePointerResolverAdapter _adapter;
    private readonly IFileSystem _fileSystem;

    public LocalFolderGrxTemplatePointerResolver(IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
        // The adapter gets the private per-source listing method as its callback, so the adapter
        // drives listing one source at a time.
        _adapter = new LocalTemplatePointerResolverAdapter(GetTemplates);
    }

    /// <summary>
    /// The metadata a template's .meta file holds: its name and who made it.
    /// </summary>
    public sealed class JsonMetaData
    {
        public string? Name { get; set; }

        public string? Source { get; set; }
    }

    /// <summary>
    /// Example: x/plan.grx maps to x/plan.meta.
    /// </summary>
    internal static string GetMetaDataPath(string templateFilePath) => Path.ChangeExtension(templateFilePath, ".meta");

    public bool CanHandle(ITemplateSource templateSource) => templateSource is LocalFolderTemplateSource;

    public MergedTemplatePointerContainer GetTemplates(FunctionalList<ITemplateSource> sources, TemplateFilter filter)
    {
        // Sources of other types are dropped and their crate keys are left out of the merged
        // container. ToArray stops the filter from running twice.
        var localSources = sources.OfType<LocalFolderTemplateSource>().ToArray();
        return new MergedTemplatePointerContainer(
            localSources.Select(x => x.CrateKey).ToArray(),
            localSources.ToAsyncEnumerable().SelectMany(x => _adapter.GetTemplates(x, filter)));
    }

    private Task<ImmutableArray<ITemplatePointer>> GetTemplates(ITemplateSource templateSource) => Task.Run(() =>
    {
        // A source of another type, or a folder that doesn't exist, gives an empty list instead of
        // an error.
        if (templateSource is not LocalFolderTemplateSource source || !_fileSystem.DirectoryExists(source.Location.Path))
            return ImmutableArray<ITemplatePointer>.Empty;

        return _fileSystem.GetFiles(source.Location.Path, "*.grx", SearchOption.AllDirectories)
            .Select(file => (ITemplatePointer)new LocalGrxTemplatePointer(source, file, ReadMetaData(file)))
            .ToImmutableArray();
    });

    private BasicTemplateMetaData ReadMetaData(FileInfo file)
    {
        var metaDataPath = GetMetaDataPath(file.FullName);
        // A missing meta file, or one whose JSON is null, gives no metadata; invalid JSON throws
        // JsonException inside the task.
        var metaData = _fileSystem.FileExists(metaDataPath)
            ? JsonSerializer.Deserialize(_fileSystem.ReadAllText(metaDataPath, Encoding.UTF8), TemplateMetaDataJsonContext.Default.JsonMetaData)
            : null;
        // Source defaults to empty and Name to the file name without its extension, so plan.grx is
        // named plan.
        return new BasicTemplateMetaData(metaData?.Source ?? "", metaData?.Name ?? Path.GetFileNameWithoutExtension(file.Name));
    }
}

/*
 * Lists and loads image files from the local file system as remote resources. Find walks a
 * directory tree on a pool thread and keeps files whose lower-cased extension is in the allowed
 * set and whose name starts with the search term. Get turns one local path into a vector resource
 * for .svg files or a bitmap image resource for anything else. The allowed set is replaced
 * whenever the "LocalSvgLogoSupport" setting changes, adding svg only while the setting is on, and
 * Dispose ends that subscription.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Dratanor.Elements.VectorPath;
using Dratanor.Library;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Grunt.ResourceTransformer;

namespace Dratanor.Oak.Core.Services
{
  using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

  public sealed class LocalRemoteResourceLocator : ILocalRemoteResourceLocator, IDisposable
  {
    public LocalRemoteResourceLocator(IFileSystem fileSystem, IFileService fileService, ISvgTransformer svgTransformer, IConfiguration configuration)
    {
      _fileSystem = fileSystem;
      _fileService = fileService;
      _svgTransformer = svgTransformer;
      // Until the observable delivers a value, _validFileExtensions is empty and Find returns
      // nothing.
      _subscription = configuration.IsEnabledObservable("LocalSvgLogoSupport")
        .Subscribe(HandleLocalSvgLogoFeature);
    }

    public void Dispose() => _subscription.Dispose();

    public Task<ImmutableArray<RemoteResourceMetaData>> Find(string directoryPath, string searchTerm) =>
      Task.Run(() => FindSync(directoryPath, searchTerm));

    public Task<RemoteResource> Get(RemoteResourceIdentifier identifier) =>
      Task.Run(() => GetSync(identifier));

    private ImmutableArray<RemoteResourceMetaData> FindSync(string directoryPath, string searchTerm) =>
      _fileSystem.EnumerateFiles(directoryPath, "*.*", SearchOption.AllDirectories)
        .Where(PathIsValidResource)
        .Where(x => PathMatchesSearchTerm(x, searchTerm))
        .Select(x => new RemoteResourceMetaData(Path.GetFileName(x), RemoteResourceIdentifier.CreateLocal(x)))
        .ToImmutableArray();

    /// <summary>
    /// If the file service returns ".PNG" for "Logo.PNG", this yields "png" after trimming the dot
    /// and lower-casing, which is the form the extension set holds.
    /// </summary>
    private string GetExtension(string path) => _fileService.GetExtension(path).TrimStart('.').ToLowerInvariant();

    private RemoteResource GetSync(RemoteResourceIdentifier identifier)
    {
      if (!identifier.IsLocal)
        throw new NotSupportedException("Only local identifiers is supported");

      var path = identifier.GetPath();
      // A path already held in _resources is served from there. Otherwise the file must exist, or
      // a FileNotFoundException is thrown.
      if (_resources.TryGetValue(path, out var resource))
        return new RemoteResource(resource.Name, resource);
      else if (!_fileSystem.FileExists(path))
        throw new FileNotFoundException();

      if ("svg" == GetExtension(path)) {
        var svgContent = _fileSystem.ReadAllText(path, System.Text.Encoding.UTF8);
        // The SVG text is transformed with strokes converted to fills and font families replaced
        // by the default. The result is then converted to multi-path geometry keyed by the
        // identifier.
        var transformerOptions = new SvgTransformerOptions(convertStrokesToFills: true, replaceFontFamilyWithDefault: true);
        var transformerResult = _svgTransformer.Transform(svgContent, transformerOptions);
        var multiPathGeometry = RemoteResourceConverter.Convert(transformerResult);

        resource = new VectorImageResource(identifier.ToKey(), Path.GetFileName(path), multiPathGeometry);
        return new RemoteResource(resource.Name, resource);
      }
      else {
        resource = ImageResource.FromFile(path, _ => identifier.ToKey());
        return new RemoteResource(resource.Name, resource);
      }
    }

    private void HandleLocalSvgLogoFeature(bool useLocalSvgLogo)
    {
      var defaultImageExtensions = ImmutableHashSet.Create("png", "jpg", "jpeg", "jpe", "jif", "jfif", "jfi");
      // Each notification rebuilds the set from the fixed image list, so turning the setting off
      // removes svg again.
      _validFileExtensions = useLocalSvgLogo ? defaultImageExtensions.Add("svg") : defaultImageExtensions;
    }

    private bool PathIsValidResource(string path) => _validFileExtensions.Contains(GetExtension(path));
    private bool PathMatchesSearchTerm(string path, string searchTerm) =>
      Path.GetFileNameWithoutExtension(path).StartsWith(searchTerm, StringComparison.InvariantCultureIgnoreCase);

    private readonly ConcurrentDictionary<string, IResourceItem> _resources = new ConcurrentDictionary<string, IResourceItem>();
    private readonly IFileService _fileService;
    private readonly IFileSystem _fileSystem;
    private readonly ISvgTransformer _svgTransformer;
    private IDisposable _subscription;
    private ImmutableHashSet<string> _validFileExtensions = ImmutableHashSet.Create<string>();
  }
}

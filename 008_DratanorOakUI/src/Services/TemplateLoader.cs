/*
 * Finds, loads and saves page-object templates stored as .grx files under a "Templates" folder in
 * each content folder. Each template has two sidecar files: JSON metadata (name and source) and a
 * PNG thumbnail. Both sidecars are created on demand when absent. Save writes the template package
 * first, then the metadata, then the thumbnail, which is rendered by reloading the just-written
 * file through Load.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.Serialization;
using Newtonsoft.Json;

namespace Dratanor.Oak.UI.Services
{
    public sealed class TemplateLoader : ITemplateLoader
    {
        private readonly IEnvironment _environment;
        private readonly ISerializationService _serializationService;
        private readonly IThumbnailGenerator _thumbnailGenerator;

        public TemplateLoader(IEnvironment environment, ISerializationService serializationService, IThumbnailGenerator thumbnailGenerator)
        {
            _environment = environment ?? throw new ArgumentNullException(nameof(environment));
            _serializationService = serializationService ?? throw new ArgumentNullException(nameof(serializationService));
            _thumbnailGenerator = thumbnailGenerator ?? throw new ArgumentNullException(nameof(thumbnailGenerator));
        }

        /// <summary>
        /// Shape of the JSON metadata sidecar. It has no setters, so Json.NET fills it through the
        /// constructor by matching the parameters name and source to the JSON properties.
        /// </summary>
        public sealed class TemplateMetaData
        {
            public TemplateMetaData(string name, string source)
            {
                Name = name;
                Source = source;
            }

            public string Name { get; }

            public string Source { get; }
        }

        /// <summary>
        /// Default metadata uses the template's file name as its name and an empty source.
        /// </summary>
        private TemplateMetaData GenerateMetaFile(PageObjectTemplateFile file) => GenerateMetaFile(file, file.FileName, "");

        private TemplateMetaData GenerateMetaFile(PageObjectTemplateFile file, string name, string source)
        {
            var metaData = new TemplateMetaData(name, source);
            // File.CreateText replaces any existing metadata file at that path.
            using (var sw = File.CreateText(file.MetaDataPath))
                new JsonSerializer().Serialize(sw, metaData);

            return metaData;
        }

        /// <summary>
        /// Renders a thumbnail by deserializing the template, handing the result to the thumbnail
        /// generator, and encoding a single-frame PNG.
        /// </summary>
        private void GenerateThumbnail(PageObjectTemplateFile file)
        {
            var resource = Load(file);
            var image = _thumbnailGenerator.GenerateThumbnail(resource);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));

            using (var fileStream = new FileStream(file.ThumbnailPath, FileMode.OpenOrCreate))
                encoder.Save(fileStream);
        }

        /// <summary>
        /// Each content folder contributes its "Templates" subfolder, and folders without one are
        /// skipped. Only .grx files directly inside are taken, not those in subdirectories. For
        /// example, two content folders where only one has Templates yield just that folder's
        /// files.
        /// </summary>
        public ImmutableArray<PageObjectTemplateFile> GetFiles() =>
            _environment.GetContentFolders().Select(x => new DirectoryInfo(Path.Combine(x, "Templates")))
                .Where(x => x.Exists).SelectMany(x => x.GetFiles("*.grx")).Select(x => new PageObjectTemplateFile(x))
                .ToImmutableArray();

        /// <summary>
        /// Returns (name, source). When no metadata file exists, one is written from defaults
        /// first, so later calls read it from disk.
        /// </summary>
        public (string, string) GetMetaData(PageObjectTemplateFile file)
        {
            if (File.Exists(file.MetaDataPath))
                using (var sr = new StreamReader(file.MetaDataPath))
                {
                    var jsonString = sr.ReadToEnd();
                    var metaData = JsonConvert.DeserializeObject<TemplateMetaData>(jsonString);

                    return (metaData.Name, metaData.Source);
                }

            var generatedMetaData = GenerateMetaFile(file);

            return (generatedMetaData.Name, generatedMetaData.Source);
        }

        /// <summary>
        /// Generates a thumbnail only when none exists on disk; an existing thumbnail is never
        /// regenerated.
        /// </summary>
        public void GetThumbnail(PageObjectTemplateFile file)
        {
            if (!File.Exists(file.ThumbnailPath))
                GenerateThumbnail(file);
        }

        /// <summary>
        /// Returns null when the package's resource data is not a PageObjectResourceData. The
        /// stream is closed before returning.
        /// </summary>
        public PageObjectResourceData? Load(PageObjectTemplateFile file)
        {
            PageObjectResourceData? pageObject = null;
            using (var fs = new FileStream(file.FilePath, FileMode.Open, FileAccess.Read))
            {
                var pkg = _serializationService.Deserialize<ResourceDataPackage>(new XmlSerializationIOFactory(), fs);

                if (pkg.ResourceData is PageObjectResourceData pageObjectResourceData)
                    pageObject = pageObjectResourceData;
            }

            return pageObject;
        }

        /// <summary>
        /// A fresh GUID names the file, so every save creates a new template and never overwrites
        /// one. The caller's name is recorded only in the metadata.
        /// </summary>
        public PageObjectTemplateFile Save(string name, PageObjectResourceData data)
        {
            var fileNameId = Guid.NewGuid();
            // target file
            var templateFolderPath = Path.Combine(_environment.UserContentFolder, "Templates");
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(templateFolderPath);
            var userName = $"{fileNameId}.grx";
            var filePath = Path.Combine(templateFolderPath, userName);

            // The package records the current application version alongside the data.
            var pkg = new ResourceDataPackage(data, _environment.GetCurrentVersion());
            using (var fs = new FileStream(filePath, FileMode.OpenOrCreate))
            {
                // The stream must be closed here, before GenerateThumbnail reopens the same file
                // through Load.
                _serializationService.Serialize(new XmlSerializationIOFactory(), fs, pkg);
            }

            var file = new PageObjectTemplateFile(new FileInfo(filePath));

            // The stored license's name becomes the template's source in the metadata.
            GenerateMetaFile(file, name, _environment.GetStoredLicense().Name);
            GenerateThumbnail(file);

            return file;
        }
    }
}

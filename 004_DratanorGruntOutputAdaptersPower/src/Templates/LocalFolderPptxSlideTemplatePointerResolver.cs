/*
 * Builds template pointers from a local folder of PowerPoint files, one pointer per slide.
 * GetTemplates checks the source type, then GetTemplatesFromSource finds every .pptx under the
 * folder and its subfolders. It skips names starting with "~" and reads each file's metadata
 * through GetTemplatesForFile, all concurrently. CanHandle also requires the "PowerPointTemplates"
 * configuration flag, but GetTemplates does not check that flag itself.
 */
using Dratanor.Library;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Templates;

using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
	public sealed class LocalFolderPptxSlideTemplatePointerResolver : ITemplatePointerResolver
	{
		private readonly IConfiguration _configuration;
		private readonly IFileService _fileService;
		private readonly IFileSystem _fileSystem;
		private readonly IPresentationMetaDataReader _presentationMetaDataReader;

		public LocalFolderPptxSlideTemplatePointerResolver([NotNull] IFileSystem fileSystem,
			[NotNull] IConfiguration configuration,
			[NotNull] IPresentationMetaDataReader presentationMetaDataReader,
			[NotNull] IFileService fileService)
		{
			this._fileSystem = fileSystem;
			this._configuration = configuration;
			this._presentationMetaDataReader = presentationMetaDataReader;
			this._fileService = fileService;
		}

		private async Task<ImmutableArray<LocalPptxSlideTemplatePointer>> GetTemplatesForFile(
			[NotNull] FileInfo fileInfo, [NotNull] LocalFolderTemplateSource templateSource)
		{
			var filePath = this._fileService.GetFilePath(fileInfo.FullName);
			var metaData = await this._presentationMetaDataReader.ReadMetaData(filePath);
			// When the metadata has no author, the file name stands in, so a deck "Sales.pptx"
			// without an author gets "Sales.pptx" as author on every slide.
			var author = metaData.Author ?? fileInfo.Name;

			// Each slide becomes its own pointer sharing the file's checksum, source and FileInfo;
			// a file with zero slides contributes an empty array.
			return metaData
				.Slides.Select(
					slide =>
						new LocalPptxSlideTemplatePointer(
							metaData.Checksum,
							slide.Index,
							slide.Name,
							templateSource,
							fileInfo,
							new BasicTemplateMetaData(author, slide.Name)))
				.ToImmutableArray();
		}

		private async Task<ImmutableArray<ITemplatePointer>> GetTemplatesFromSource(
			[NotNull] LocalFolderTemplateSource templateSource)
		{
			var files = this._fileSystem.GetFiles(
				templateSource.Location, "*.pptx", SearchOption.AllDirectories);

			// Task.WhenAll reads all files at once, and one failed metadata read faults the whole
			// call instead of dropping that file.
			var result = await Task.WhenAll(files
				.Where(x => !x.Name.StartsWith("~"))
				.Select(x => this.GetTemplatesForFile(x, templateSource)));

			// Per-file arrays are flattened in file enumeration order, keeping slide order within
			// each file.
			var templates = result
				.SelectMany(x => x)
				.ToImmutableArray<ITemplatePointer>();

			return templates;
		}

		#region ITemplatePointerResolver Members

		public bool CanHandle(ITemplateSource templateSource)
		{
			return templateSource is LocalFolderTemplateSource
				   && this._configuration.IsEnabled("PowerPointTemplates");
		}

		public async Task<ImmutableArray<ITemplatePointer>> GetTemplates(
			[NotNull] ITemplateSource templateSource)
		{
			if (templateSource is LocalFolderTemplateSource fsTemplateSource)
			{
				return await this.GetTemplatesFromSource(fsTemplateSource);
			}

			// Any other source type yields an empty array rather than an exception.
			return ImmutableArray.Create<ITemplatePointer>();
		}

		#endregion
	}
}

/*
 * Describes a page object template file and derives its sibling thumbnail and metadata paths by
 * swapping the extension. For example, Chart.xml gives the name Chart, plus Chart.png and
 * Chart.meta alongside it. Nothing checks that these files exist.
 */
namespace Dratanor.Oak.Core.Content;

using System.IO;

public sealed class PageObjectTemplateFile
{
	public PageObjectTemplateFile(FileInfo fileInfo)
	{
		if (fileInfo == null)
		{
			throw new ArgumentNullException(nameof(fileInfo));
		}

		this.FileName = Path.GetFileNameWithoutExtension(fileInfo.Name);
		this.FilePath = fileInfo.FullName;
		this.ThumbnailPath = Path.ChangeExtension(fileInfo.FullName, ".png");
		this.MetaDataPath = Path.ChangeExtension(fileInfo.FullName, ".meta");
	}

	public string FileName { get; }

	public string FilePath { get; }

	public string MetaDataPath { get; }

	public string ThumbnailPath { get; }
}

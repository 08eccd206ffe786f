/*
 * Immutable set of export arguments: the target folder and file name, which slides to leave out,
 * whether to write files or send mail, which formats to produce as flags, and the bake settings
 * passed on to preparation.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	public sealed class ExportCommand
	{
		public ExportCommand(string filename, string destinationFolder, ImmutableHashSet<int> slidesToRemove, ExportType exportType, ExportFormat exportFormat, BakeSettings bakeSettings)
		{
			SlidesToRemove = slidesToRemove;
			ExportFormat = exportFormat;
			BakeSettings = bakeSettings;
			ExportType = exportType;
			DestinationFolder = destinationFolder;
			FileName = filename;
		}

		public BakeSettings BakeSettings { get; }
		public string DestinationFolder { get; }
		public ExportFormat ExportFormat { get; }
		public ExportType ExportType { get; }
		public string FileName { get; }
		public ImmutableHashSet<int> SlidesToRemove { get; }
	}
}

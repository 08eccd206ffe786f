using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	/// <summary>
	/// Opens the export dialog for a file or mail export, preset with what and how to export.
	/// </summary>
	public sealed class StartExportDialogCommand
	{
		public StartExportDialogCommand(string name, ExportType exportType, ExportMode exportMode, ExportFormat exportFormat, BakeSettings bakeSettings)
		{
			Name = name;
			ExportType = exportType;
			ExportMode = exportMode;
			ExportFormat = exportFormat;
			BakeSettings = bakeSettings;
		}

		public BakeSettings BakeSettings { get; }
		public ExportFormat ExportFormat { get; }
		public ExportMode ExportMode { get; }
		public ExportType ExportType { get; }
		public string Name { get; }
	}
}

/*
 * Holds the outcome of a successful export, which is the exported local file and must be non-null.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	public sealed class ExportSuccessResult: IExportResult
	{
		public ExportSuccessResult( LocalFile file )
		{
			File = file ?? throw new ArgumentNullException( nameof( file ) );
		}

		public LocalFile File { get; }
	}
}

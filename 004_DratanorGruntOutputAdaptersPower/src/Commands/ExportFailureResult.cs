/*
 * Holds the outcome of a failed export: the local file involved and an error message, both
 * required to be non-null.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	public sealed class ExportFailureResult: IExportResult
	{
		public ExportFailureResult( LocalFile file, string errorMessage )
		{
			File = file ?? throw new ArgumentNullException( nameof( file ) );
			ErrorMessage = errorMessage ?? throw new ArgumentNullException( nameof( errorMessage ) );
		}

		public string ErrorMessage { get; }

		public LocalFile File { get; }
	}
}

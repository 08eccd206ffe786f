/*
 * Copies the chart and SpreadsheetML paste flags from an IConfiguration once, at construction, so
 * later changes to that source are not seen here.
 */
using Dratanor.Oak.Core.IO;
using System;
using Dratanor.Oak.Composition;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Composition
{
	public class PasteServiceConfiguration : IPasteServiceConfiguration
	{
		public PasteServiceConfiguration( IConfiguration configuration )
		{
			// A null source is rejected before either flag is read.
			if ( configuration == null )
			{
				throw new ArgumentNullException( nameof( configuration ) );
			}

			ReadSpreadsheetML = configuration.ReadSpreadsheetML;
			Charts = configuration.Charts;
		}

		public bool Charts { get; }

		public bool ReadSpreadsheetML { get; }
	}
}

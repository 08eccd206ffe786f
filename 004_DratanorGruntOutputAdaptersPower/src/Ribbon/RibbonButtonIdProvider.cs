/*
 * Builds ribbon button IDs by putting a fixed prefix before an identifier. The identifier is
 * either a button-id type's simple name or a caller-supplied string, and blank identifiers are
 * rejected.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
	public sealed class RibbonButtonIdProvider : IRibbonButtonIdProvider<IRibbonButtonId>
	{
		public string CreateID( IRibbonButtonId blueprint )
		{
			// Uses the runtime type, so a subclass instance yields its own name rather than the
			// declared one.
			var type = blueprint.GetType();
			return CreateID( type.Name );
		}

		public string CreateID( string identifier )
		{
			if ( String.IsNullOrWhiteSpace( identifier ) )
			{
				throw new ArgumentException( $"{nameof( identifier )} must be non-empty", nameof( identifier ) );
			}
			return c_name + identifier;
		}

		public string CreateID<TSpecific>() where TSpecific: IRibbonButtonId
		{
			var type = typeof( TSpecific );
			return CreateID( type.Name );
		}

		private const string c_name = "Dratanor.Grunt.";
	}
}

/*
 * An immutable command carrying the autofit mode; only this assembly can construct one.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class AutofitCommand
	{
		internal AutofitCommand(AutofitMode autofitMode)
		{
			AutofitMode = autofitMode;
		}
		
		public AutofitMode AutofitMode { get; }
	}
}

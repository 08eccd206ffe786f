/*
 * Carries the dimensions to equalize, as SizeFlag bits, from a ribbon button to
 * SameSizeCommandHandler.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SameSizeCommand
    {
        internal SameSizeCommand(SizeFlag size)
        {
            SizeFlag = size;
        }

        public SizeFlag SizeFlag { get; }
    }
}

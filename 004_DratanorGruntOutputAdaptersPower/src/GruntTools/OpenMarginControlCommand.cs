/*
 * Command with no parameters; its handler opens the floating margin editor.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class OpenMarginControlCommand
    {
        public OpenMarginControlCommand()
        {
        }
    }
}

/*
 * Declares the handler signature for select-position events and their arguments.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    public delegate void SelectPositionEventHandler(object sender, SelectPositionEventArgs e);
}

/*
 * Starts a user guide for a given PowerPoint adapter.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IUserGuide
    {
        void Start(PowerPointAdapter powerPointAdapter);
    }
}

/*
 * A procedure that is started with the PowerPoint adapter and later stopped.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IOperatingProcedure
    {
        void Start(PowerPointAdapter powerPointAdapter);
        void Stop();
    }
}

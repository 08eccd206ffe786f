/*
 * A margin setting: its preset together with the four side values as doubles.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public interface IMarginOption
    {
        double       Bottom { get; }
        double       Left   { get; }
        MarginPreset Preset { get; }
        double       Right  { get; }
        double       Top    { get; }
    }
}

/*
 * Exposes one read-only flag saying whether export uses SVG.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    public interface ISvgExport
    {
        bool ExportAsSvg { get; }
    }
}

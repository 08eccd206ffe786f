/*
 * Produces ribbon button ids from a string, a factory instance, or a factory type bound to
 * TRibbonButtonFactory.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public interface IRibbonButtonIdProvider<TRibbonButtonFactory>
        where TRibbonButtonFactory : IRibbonButtonId
    {
        string CreateID(string identifier);

        string CreateID(TRibbonButtonFactory factory);

        string CreateID<TSpecific>() where TSpecific : TRibbonButtonFactory;
    }
}

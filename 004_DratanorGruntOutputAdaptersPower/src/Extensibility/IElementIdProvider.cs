/*
 * Produces element IDs from a plain identifier, from a factory instance, or from a factory type
 * given as a type argument.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility
{
    public interface IElementIdProvider<TIdentifiableElementFactory>
        where TIdentifiableElementFactory : IIdentifiableElementFactory
    {
        string CreateID(string identifier);
        string CreateID(TIdentifiableElementFactory factory);
        string CreateID<TSpecific>() where TSpecific : TIdentifiableElementFactory;
    }
}

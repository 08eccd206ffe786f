namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility
{
    /// <summary>
    /// A factory of a ribbon element whose id the ElementIdProvider makes from the factory's type.
    /// </summary>
    public interface IIdentifiableElementFactory
    {
    }
}

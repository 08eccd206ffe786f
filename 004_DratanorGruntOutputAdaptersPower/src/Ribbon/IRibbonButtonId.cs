namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    /// <summary>
    /// A ribbon entry whose control id the id provider makes from its type's name.
    /// </summary>
    public interface IRibbonButtonId
    {
    }
}

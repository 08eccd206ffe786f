namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    /// <summary>
    /// The button manager the ribbon hub asks when a callback names no document window.
    /// </summary>
    public interface IFallbackRibbonButtonManager : IRibbonButtonManager
    {
    }
}

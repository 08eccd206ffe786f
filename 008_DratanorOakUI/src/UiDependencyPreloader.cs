namespace Dratanor.Oak.UI
{
    /// <summary>
    /// Names the assembly that holds the interface's view models; the composition scans it for
    /// injectable view models.
    /// </summary>
    public static class UiDependencyPreloader
    {
    }
}

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// A handler that the gated pipeline subscribed on a caller's behalf.
    /// </summary>
    public interface IGatedSubscriptionHandler
    {
    }
}

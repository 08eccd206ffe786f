namespace Dratanor.Library.Threading {
    /// <summary>
    /// Runs work on behalf of the document utilities, which only hand it on to the hubs they build.
    /// </summary>
    public interface IFunctionalTaskRunner {
    }
}

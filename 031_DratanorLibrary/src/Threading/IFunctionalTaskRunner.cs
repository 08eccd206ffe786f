namespace Dratanor.Library.Threading {
    /// <summary>
    /// Runs the background work of a document's utility hubs; the hubs take it in and hand it on.
    /// </summary>
    public interface IFunctionalTaskRunner {
    }
}

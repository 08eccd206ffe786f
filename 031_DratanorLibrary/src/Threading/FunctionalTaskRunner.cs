namespace Dratanor.Library.Threading {
    /// <summary>
    /// The runner a session gives its document utilities. It holds no state, so one instance serves
    /// every session.
    /// </summary>
    public sealed class FunctionalTaskRunner : IFunctionalTaskRunner {
        public static readonly FunctionalTaskRunner Instance = new FunctionalTaskRunner();

        private FunctionalTaskRunner() {
        }
    }
}

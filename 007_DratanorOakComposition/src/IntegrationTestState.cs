namespace Dratanor.Oak.Composition
{
    /// <summary>
    /// Whether the add-in runs under the integration tests, as the GruntIntegrationTest variable
    /// tells.
    /// </summary>
    public enum IntegrationTestState
    {
        NotRunning,
        RunningWithDebugger,
        RunningWithoutDebugger
    }
}

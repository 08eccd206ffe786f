/// <summary>
/// Type of diagnostic
/// </summary>
internal enum DiagnosticType
{
    /// <summary>
    /// The container registered component diagnostic type
    /// </summary>
    ContainerRegisteredComponent = 0,

    /// <summary>
    /// The lifestyle mismatch diagnostic type.
    /// </summary>
    LifestyleMismatch = 1,

    /// <summary>
    /// The short circuited dependency diagnostic type.
    /// </summary>
    ShortCircuitedDependency = 2,

    /// <summary>
    /// The single responsibility violation diagnostic type.
    /// </summary>
    SingleResponsibilityViolation = 3,

    /// <summary>
    /// The torn lifestyle diagnostic type.
    /// </summary>
    TornLifestyle = 4,

    /// <summary>
    /// The error diagnostic type when disposable transient components are detected.
    /// </summary>
    DisposableTransientComponent = 5,

    /// <summary>
    /// The ambiguous for the given lifestyles
    /// </summary>
    AmbiguousLifestyles = 6
}

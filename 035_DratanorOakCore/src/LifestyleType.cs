/// <summary>
/// Lifestyle of a registered component
/// </summary>
internal enum LifestyleType
{
    /// <summary>
    /// One instance for the container
    /// </summary>
    Singleton = 1,

    /// <summary>
    /// A new instance on every resolve
    /// </summary>
    Transient = 2,

    /// <summary>
    /// One instance per scope
    /// </summary>
    Scoped = 3
}

namespace Dratanor.Library.Serializable.Collections;

/// <summary>
/// How a derived list treats a change of its source that it cannot mirror item by item.
/// </summary>
public enum ListChangedEventBehavior
{
    /// <summary>Throws at once.</summary>
    FailFast,
}

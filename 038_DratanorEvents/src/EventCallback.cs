namespace Dratanor.Events;

/// <summary>
/// Handles one raise of an <see cref="IEvent{TSender,TArgs}"/>.
/// </summary>
public delegate void EventCallback<in TSender, in TArgs>(TSender sender, TArgs args);

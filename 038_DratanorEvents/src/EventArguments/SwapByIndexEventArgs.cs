namespace Dratanor.Events.EventArguments;

/// <summary>
/// One swap of two items by index, as listed by a rearrangement's arguments.
/// </summary>
public class SwapByIndexEventArgs : EventArgs;

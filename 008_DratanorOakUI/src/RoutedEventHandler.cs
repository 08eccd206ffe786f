namespace Dratanor.Oak.UI
{
    /// <summary>
    /// Handles a routed event that carries a value of type T.
    /// </summary>
    public delegate void RoutedEventHandler<T>(object sender, DataRoutedEventArgs<T> e);
}

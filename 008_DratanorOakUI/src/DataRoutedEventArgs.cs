using System.Windows;

namespace Dratanor.Oak.UI
{
    /// <summary>
    /// A routed event that carries one value to its handlers.
    /// </summary>
    public class DataRoutedEventArgs<T> : RoutedEventArgs
    {
        public DataRoutedEventArgs(T data, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            Data = data;
        }

        public T Data { get; }
    }
}

using System.Collections.Generic;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.UI.Interfaces
{
    /// <summary>
    /// A view model whose view handles routed commands (such as the navigation commands) raised
    /// inside it, each by the content the handler creates.
    /// </summary>
    public interface IRoutedCommandRoot
    {
        IEnumerable<RoutedCommandHandler> CommandHandlers { get; }
    }
}

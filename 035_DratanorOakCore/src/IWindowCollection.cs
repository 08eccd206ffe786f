/*
 * Collection of windows that can be enumerated, added to, removed from, and looked up by key using
 * the Try pattern.
 */
namespace Dratanor.Oak.Core
{
    using System.Collections.Generic;

    public interface IWindowCollection : IEnumerable<IWindow>
    {
        void AddWindow(IWindow window);

        void RemoveWindow(IWindow window);

        bool TryGetByKey(Dratanor.Library.Serializable.References.Key key, out IWindow window);
    }
}

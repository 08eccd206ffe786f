/*
 * Covariant, countable sequence of IChild items, so a container of derived children can be used as
 * one of IChild.
 */
namespace Dratanor.Office.Extensibility.Interfaces
{
    using System.Collections.Generic;

    public interface IChildContainer<out TChild> : IEnumerable<TChild>
        where TChild : IChild
    {
        int Count { get; }
    }
}

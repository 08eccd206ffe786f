/*
 * Tab child that is both an IChild and an IElement, and adds a Label.
 */
namespace Dratanor.Office.Extensibility.Interfaces
{
    public interface ITabChild : IChild, IElement
    {
        string Label { get; }
    }
}

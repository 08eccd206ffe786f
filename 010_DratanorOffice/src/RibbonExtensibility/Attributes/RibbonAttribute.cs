/*
 * Abstract base that leaves the name and value pair of an IAttribute to subclasses.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public abstract class RibbonAttribute : IAttribute
    {
        public abstract string Name { get; }

        public abstract string Value { get; }
    }
}

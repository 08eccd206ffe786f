/*
 * A "commands" element with no attributes that starts empty and collects the child elements added
 * through Add.
 */
using System.Linq;

namespace Dratanor.Office.Extensibility.Elements
{
    public class CommandCollectionElement : ElementChildrenContainer<Interfaces.IChild>, Interfaces.IChild, Interfaces.IElement
    {
        public CommandCollectionElement() : base("commands", Enumerable.Empty<Attributes.IAttribute>(), Enumerable.Empty<Interfaces.IChild>())
        {
        }
    }
}

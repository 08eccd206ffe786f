/*
 * An element described by its Tag name together with its list of attributes.
 */
namespace Dratanor.Office.Extensibility.Interfaces
{
    using System.Collections.Generic;

    using Attributes;

    public interface IElement
    {
        IEnumerable<IAttribute> Attributes { get; }
        
        string Tag { get; }
    }
}

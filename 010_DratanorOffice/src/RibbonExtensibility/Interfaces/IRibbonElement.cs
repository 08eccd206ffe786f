namespace Dratanor.Office.RibbonExtensibility.Interfaces
{
    using System.Collections.Generic;

    using Attributes;

    /// <summary>
    /// Tag and attributes that together describe one markup element.
    /// </summary>
    public interface IRibbonElement
    {
        IEnumerable<RibbonAttribute> Attributes { get; }
        
        string Tag { get; }
    }
}

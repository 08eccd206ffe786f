namespace Dratanor.Office.RibbonExtensibility.Interfaces
{
    /// <summary>
    /// Tab children expose a label on top of their element data.
    /// </summary>
    public interface ITabChild : IChild, IRibbonElement
    {
        string Label { get; }
    }
}

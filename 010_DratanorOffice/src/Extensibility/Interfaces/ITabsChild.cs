namespace Dratanor.Office.Extensibility.Interfaces
{
    /// <summary>
    /// An element that may be placed in the tabs element.
    /// </summary>
    public interface ITabsChild : IChild
    {
    }
}

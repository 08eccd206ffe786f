namespace Dratanor.Office.Extensibility.Interfaces
{
    /// <summary>
    /// An element that may be placed in a button group.
    /// </summary>
    public interface IButtonGroupChild : IChild
    {
    }
}

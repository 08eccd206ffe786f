namespace Dratanor.Office.Extensibility.Interfaces
{
    /// <summary>
    /// An element that may be placed in a group.
    /// </summary>
    public interface IGroupChild : IChild
    {
    }
}

namespace Dratanor.Office.Extensibility.Attributes
{
    /// <summary>
    /// One name and value pair that the renderer writes into an element's opening tag.
    /// </summary>
    public interface IAttribute
    {
        string Name { get; }

        string Value { get; }
    }
}

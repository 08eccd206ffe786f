namespace Dratanor.Office.Core
{
    /// <summary>
    /// A colour of the shared Office object model, as the host's BGR integer.
    /// </summary>
    public interface IColorFormat
    {
        int BGR { get; set; }
    }
}
